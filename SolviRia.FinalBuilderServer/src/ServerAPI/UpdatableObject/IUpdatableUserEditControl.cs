/*
 * Edit control contract for a BaseUpdateable T. InitialiseControls prepares the control, and
 * LoadValues and SaveValues each take the T being edited.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject
{
    public interface IUpdatableUserEditControl<T> where T : BaseUpdateable
    {
        #region Methods

        void InitialiseControls();

        void LoadValues(T data);

        void SaveValues(T data);

        #endregion
    }
}
