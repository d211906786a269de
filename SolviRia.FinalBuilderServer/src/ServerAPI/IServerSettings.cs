/*
 * Settings contract: update from another instance, upgrade stored values, or set initial ones.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI
{
	public interface IServerSettings
	{
		void Update(IServerSettings settingsObj);

		void UpgradeValues();
		void SetInitialValues();
	}
}
