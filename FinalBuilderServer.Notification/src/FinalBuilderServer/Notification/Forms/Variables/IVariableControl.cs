/*
 * Control for one named variable: returns its value and accepts a default.
 */
namespace FinalBuilderServer.Notification.Forms.Variables {
    internal interface IVariableControl {
        string Variable {
            get;
        }

        string GetValue();
        void SetDefaultValue(string value);
    }
}
