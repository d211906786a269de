/*
 * Holds one shared registry of condition definitions, created on the first read of Instance and
 * handed back on every later read.
 */
#region Using Directives


using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;

#endregion

namespace SolviRia.FinalBuilderServer.Conditions
{
    public static class ConditionRegistry
    {
        #region private static BaseRegistry<ConditionDef> _Instance

        private static BaseRegistry<ConditionDef> _Instance;

        #endregion // private static BaseRegistry<ConditionDef> _Instance

        #region internal static BaseRegistry<ConditionDef> Instance

        internal static BaseRegistry<ConditionDef> Instance
        {
            get
            {
                // Lazy creation means nothing is allocated until some code first asks for the
                // registry.
                if (_Instance == null)
                {
                    _Instance = new BaseRegistry<ConditionDef>();
                }

                return _Instance;
            }
        }

        #endregion // internal static BaseRegistry<ConditionDef> Instance
    }
}
