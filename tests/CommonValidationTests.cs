/*
 * These tests check the shared helpers in CommonValidation against a panel loaded from the
 * "common" file. They cover value comparison, searches for an equal value, optionally within one
 * partition, version parsing and numeric checks. Each test loads its own panel, so values set in
 * one test stay out of the others.
 */
using System;
using Xunit;

namespace Validation.Tests
{
    public class CommonValidationTests
    {
        [Fact]
        public void BlankValuesNeverEqualAndCaseMattersOnlyWhenAsked()
        {
            var panel = Panels.Load("common");
            var blank = panel["Common.Codes(2).Code"];
            // Both codes are set to empty strings, and they still do not compare equal.
            blank.Value = "";
            panel["Common.Codes(0).Code"].Value = "";
            Assert.False(CommonValidation.StringValuesEqual(blank, panel["Common.Codes(0).Code"]));
            // The same lookup is passed twice, so one instance is compared with itself and still
            // gives false.
            Assert.False(CommonValidation.StringValuesEqual(panel["99.10(2).11"], panel["99.10(2).11"]));

            var upper = panel["Common.Sensors(0).SensorID"];
            var lower = panel["Common.Sensors(1).SensorID"];
            // Without the third argument the comparison is case-sensitive. Passing true makes the
            // two SensorIDs equal.
            Assert.False(CommonValidation.StringValuesEqual(upper, lower));
            Assert.True(CommonValidation.StringValuesEqual(upper, lower, true));
        }

        [Fact]
        public void FindEqualSkipsTheObjectItself()
        {
            var panel = Panels.Load("common");
            var code = panel["Common.Codes(0).Code"];
            // Two forms are tested: an array name with an element path, and an explicit list that
            // may mix full names and IDs. The searched object is in the list, yet the result is
            // the Codes(1) instance, not itself.
            Assert.Same(panel["Common.Codes(1).Code"], CommonValidation.FindEqualObjectInstance(code, "Common.Codes()", "Common.Codes().Code", panel));
            Assert.Same(panel["Common.Codes(1).Code"], CommonValidation.FindEqualObjectInstance(code, new[] { "Common.Codes(0).Code", "Common.Missing", "99.10(1).11" }, panel));

            panel["Common.Codes(1).Code"].Value = "9999";
            // Once Codes(1) holds "9999", both forms return null rather than throwing.
            Assert.Null(CommonValidation.FindEqualObjectInstance(code, "Common.Codes()", "Common.Codes().Code", panel));
            Assert.Null(CommonValidation.FindEqualObjectInstance(code, new[] { "Common.Codes(0).Code", "Common.Codes(1).Code" }, panel));
        }

        [Fact]
        public void PartitionFormFindsOnlyCodesInTheSamePartition()
        {
            var panel = Panels.Load("common");
            var code = panel["Common.Codes(0).Code"];
            var partition = panel["Common.Codes(0).Partition"];
            // Before the edit, Codes(0)'s loaded partition matches no partition of an equal code,
            // so nothing is found. Setting it to 1 makes Codes(1).Code the match.
            Assert.Null(CommonValidation.FindEqualObjectInstance(code, partition, "Common.Codes()", "Common.Codes().Code", "Common.Codes().Partition", panel));

            partition.Value = (byte)1;
            Assert.Same(panel["Common.Codes(1).Code"], CommonValidation.FindEqualObjectInstance(code, partition, "Common.Codes()", "Common.Codes().Code", "Common.Codes().Partition", panel));
        }

        [Fact]
        public void VersionTryParseKeepsTheGivenComponentsAndFallsBackToEmpty()
        {
            Assert.Equal(new Version(3, 6), CommonValidation.VersionTryParse("3.6"));
            // System.Version leaves a missing build as -1, so Version(3,6) differs from
            // Version(3,6,0). The parse keeps just the two given parts.
            Assert.NotEqual(new Version(3, 6, 0), CommonValidation.VersionTryParse("3.6"));
            // Text that does not parse, and null, both give new Version(), which is 0.0.
            Assert.Equal(new Version(), CommonValidation.VersionTryParse("rev"));
            Assert.Equal(new Version(), CommonValidation.VersionTryParse(null));
        }

        [Fact]
        public void IsNumericTakesNumbersAndDigitStringsOnly()
        {
            Assert.True(CommonValidation.IsNumeric((byte)4));
            // A leading zero is accepted. A bool is not, even though it converts to a number.
            Assert.True(CommonValidation.IsNumeric("0123"));
            Assert.False(CommonValidation.IsNumeric(null));
            Assert.False(CommonValidation.IsNumeric(""));
            Assert.False(CommonValidation.IsNumeric("12a"));
            Assert.False(CommonValidation.IsNumeric(true));
        }
    }
}
