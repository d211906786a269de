
/*
 * Signature for a transform that takes one string and returns a string.
 */
namespace SolviRia.FinalBuilderServer.Mail.Notifications
{
  public delegate string FormatMethod(string value);
}
