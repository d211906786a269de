/*
 * Lazily creates one shared registry of trigger definitions on the first read of Instance and
 * returns that same object on later reads.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI
{
	public static class TriggerRegistry
	{
		private static UpdatableObject.BaseRegistry<TriggerDef> instance = null;
		internal static UpdatableObject.BaseRegistry<TriggerDef> Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new UpdatableObject.BaseRegistry<TriggerDef>();
				}
				return instance;
			}

		}

	}
}
