// Stand-in for the panel-programming host's EDUIRes resources; the host itself is not available.
// The strings that the validation hooks load, in plain English.
using System.Collections.Generic;

namespace EDUIRes
{
    public static class ResourceStrings
    {
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            { "CANNOT_SAME", "{0} cannot be the same as {1}." },
            { "CANNOT_SAME_AS", "{0} cannot be the same as {1}." },
            { "CANNOT_SAME_AS_MULTIZONE", "{0} cannot have the same ID as {1} unless multi-zone sensors are allowed." },
            { "CAREGARD_ACTIVITY", "{0} must be in an activity group." },
            { "CAREGARD_CODELENGTH", "The code does not have the access code length." },
            { "CAREGARD_CODEVALID", "{0} cannot be the same as {1}." },
            { "CAREGARD_EMERGENECY", "{0} must be in an emergency group." },
            { "CAREGARD_ENTERSENSORFIRST", "Enter the sensor type first." },
            { "CAREGARD_PROCESSCODE", "Codes that do not have the new length will be changed or cleared. Continue?" },
            { "CODELEN_WARNING", "Access code length" },
            { "CODE_LENGTH_NOT_VALID", "The code length is not valid." },
            { "ENCRYPTED_SENSORS", "No more than 16 sensors can have encrypted IDs." },
            { "EXISTINGCODE_MODIFICATION", "Existing codes will be changed to the new number of digits. Continue?" },
            { "EXISTING_ACCESSCODE_DELETE", "Existing codes that do not have the new length will be replaced or deleted. Continue?" },
            { "PARTITION_ASSIGNMENT", "{0} is already used by {1}." },
            { "SAME_PARTITION", "{0} cannot be the same as {1} in the same partition." },
            { "SHOULD_BE_DIGITS", "{0} should be {1} digits." },
            { "VALIDATION_INVALIDVALUE", "Invalid value" },
            { "VALIDATION_VALUE_NOT_VALID_FOR_REVISION", "This value is not valid for the panel revision." },
        };

        public static string LoadString(string key)
        {
            return strings[key];
        }
    }
}
