// Stand-in for the panel-programming host's EDUIWorkflowInterfaces types; the host itself is not
// available. An account over a loaded panel, and the rights of the user who opens it.
using System.Collections.Generic;
using PanelDefinition;

namespace EDUIWorkflowInterfaces
{
    public interface IPanelAccount
    {
        IPanel Panel { get; }
        bool PanelContacted { get; }
        int OemResult { get; }
    }

    public interface IPanel
    {
        IPanelInstance PanelDetails { get; }
        IPanelType Type { get; }
    }

    public interface IPanelType
    {
        string ID { get; }
        string Revision { get; }
    }

    public interface IUserRight
    {
        int ID { get; }
    }

    public interface IUserRights : IEnumerable<IUserRight>
    {
    }

    /// <summary>The OEM results that give the account full access.</summary>
    public static class OpenEarly
    {
        public static class OPEN_EARLY_RESULT
        {
            public const int SUCCESS = 0;
            public const int NOMATCH = 1;
        }
    }

    /// <summary>An account opened on a panel; the revision is the panel file's unless set.</summary>
    public class PanelAccount : IPanelAccount, IPanel, IPanelType
    {
        public PanelAccount(PanelInstance panel, int oemResult, bool panelContacted)
        {
            PanelDetails = panel;
            Revision = panel.Revision;
            OemResult = oemResult;
            PanelContacted = panelContacted;
        }

        public IPanel Panel { get { return this; } }
        public bool PanelContacted { get; private set; }
        public int OemResult { get; private set; }
        public IPanelInstance PanelDetails { get; private set; }
        public IPanelType Type { get { return this; } }
        public string ID { get { return PanelDetails.FullObjectID; } }
        public string Revision { get; set; }
    }

    public class UserRight : IUserRight
    {
        public UserRight(int id)
        {
            ID = id;
        }

        public int ID { get; private set; }
    }

    public class UserRights : List<IUserRight>, IUserRights
    {
    }
}
