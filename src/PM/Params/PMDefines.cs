namespace PM.Params
{
    /// <summary>
    /// Names of scripting define symbols used by the plugin manager.
    /// </summary>
    public class PMDefines
    {

        // This file contains function to support the usage of Valvitix's Plugin Manager.

        public const string PLUGIN_MANAGER = "PLUGIN_MANAGER";

        public const string PM_USE_ON_GUI = "PM_USE_ON_GUI";

        public const string NO_CROSSPROMO = "NO_CROSSPROMO";

        public const string NO_INTERACTIVE_ICONS = "NO_INTERACTIVE_ICONS";
    }
}
