using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject;

namespace SolviRia.FinalBuilderServer.Web
{
    /// <summary>The settings control of a trigger type, loaded into TriggerEdit.</summary>
    public interface ITriggerUserControl : IUpdatableUserEditControl<TriggerDef>
    {
    }
}
