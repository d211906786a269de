using SolviRia.FinalBuilderServer.Conditions;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;

namespace SolviRia.FinalBuilderServer.Web
{
    /// <summary>The settings control of a condition type, loaded into ConditionEdit.</summary>
    public interface ITriggerConditionUserControl : IUpdatableUserEditControl<ConditionDef>
    {
    }
}
