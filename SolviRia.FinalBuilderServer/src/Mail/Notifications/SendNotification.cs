/*
 * Signature for sending one message, given the recipient's name and address plus a subject and
 * body.
 */
namespace SolviRia.FinalBuilderServer.Mail.Notifications
{
  delegate void SendNotification(string recipientName, string recipientAddress,
    string messageSubject, string messageBody);

}
