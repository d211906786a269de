/*
 * Signature for a callback that takes no arguments and returns nothing.
 */
namespace SolviRia.FinalBuilderServer.Mail.Notifications
{
  public delegate void UpdateMethod();
}
