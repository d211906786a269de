/*
 * Four ways to match a string: equality, prefix, suffix, substring.
 */
namespace FinalBuilderServer.Notification.Configuration {
    public enum StringComparisonMethod {
        EqualTo,
        StartsWith,
        EndsWith,
        Contains,
    }
}
