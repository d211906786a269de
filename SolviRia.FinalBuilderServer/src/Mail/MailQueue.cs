/*
 * Builds mail messages, queues them under a lock and delivers them on one background thread that
 * wakes when mail is added, or every 10 seconds. Each pass takes the items whose retry delay has
 * passed out of the list and sends them outside the lock. Failures are put back until their retry
 * count reaches the limit. Stop sets a flag the worker checks after a pass, waits for the worker,
 * then disposes whatever is still queued.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Threading;
using SolviRia.FinalBuilderServer.Logging;
using SolviRia.FinalBuilderServer.Management;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Mail
{
    /// <summary>
    /// Queues mail and sends it over SMTP on a background thread, using the mail settings as they
    /// are at sending time. A failed message is retried after a delay, up to a limit.
    /// </summary>
    internal class MailQueue
    {
        private const int MaxRetries = 3;
        private const double RetryDelaySeconds = 60;

        private readonly MailSettings _settings;
        private readonly List<MailQueueItem> _items = new List<MailQueueItem>();
        /// <summary>
        /// An AutoResetEvent remembers a Set made while the worker is busy, so mail added during
        /// delivery is picked up on the next wait without the 10-second delay.
        /// </summary>
        private readonly AutoResetEvent _wakeEvent = new AutoResetEvent(false);
        private readonly Thread _thread;
        private volatile bool _stopping;

        public MailQueue(MailSettings settings)
        {
            _settings = settings;
            _thread = new Thread(ProcessQueue) { IsBackground = true, Name = "Mail Queue" };
            _thread.Start();
        }

        /// <summary>
        /// Throws when the sender or recipient address is not valid.
        /// </summary>
        public void Send(string name, string address, string subject, string body)
        {
            // Invalid addresses throw here from MailAddress, before anything is queued.
            MailMessage message = new MailMessage(new MailAddress(_settings.Sender), new MailAddress(address, name));
            message.Subject = subject;
            message.Body = body;
            message.IsBodyHtml = new MailTemplate(name, subject, body).IsHtml;

            lock (_items)
            {
                _items.Add(new MailQueueItem(message));
            }
            _wakeEvent.Set();
        }

        /// <summary>
        /// Sends what is due once more, then ends the thread and drops the rest.
        /// </summary>
        public void Stop()
        {
            _stopping = true;
            _wakeEvent.Set();
            // The join is capped at 30 seconds; items still in the list afterwards are disposed
            // unsent.
            _thread.Join(TimeSpan.FromSeconds(30));

            lock (_items)
            {
                foreach (MailQueueItem item in _items)
                    item.Dispose();
                _items.Clear();
            }
        }

        private void ProcessQueue()
        {
            while (true)
            {
                _wakeEvent.WaitOne(TimeSpan.FromSeconds(10));

                List<MailQueueItem> due;
                lock (_items)
                {
                    due = _items.FindAll(i => i.DelayReached(RetryDelaySeconds));
                    // Due items are removed before sending, so Send can keep adding while the SMTP
                    // calls run outside the lock.
                    _items.RemoveAll(due.Contains);
                }
                foreach (MailQueueItem item in due)
                    Deliver(item);

                if (_stopping)
                    break;
            }
        }

        private void Deliver(MailQueueItem item)
        {
            RemoteCertificateValidationCallback previousCallback = ServicePointManager.ServerCertificateValidationCallback;
            try
            {
                // A port setting of zero or less falls back to 25.
                using (SmtpClient client = new SmtpClient(_settings.SmtpHostname, _settings.SmtpPort > 0 ? _settings.SmtpPort : 25))
                {
                    client.EnableSsl = _settings.SmtpRequireSSL;
                    // Credentials are set only when a username is configured; the stored password
                    // is decrypted at each delivery.
                    if (!String.IsNullOrEmpty(_settings.SmtpUsername))
                        client.Credentials = new NetworkCredential(_settings.SmtpUsername, EncryptionHelper.DecryptPlainString(_settings.SmtpPassword));
                    if (_settings.DisableCertValidation)
                        ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;

                    client.Send(item.Message);
                }
                item.Dispose();
            }
            catch (Exception ex)
            {
                item.IncrementRetry();
                // A failed item goes back in the list only while its count is below 3 and the
                // queue is not stopping; later passes take it again only once DelayReached(60)
                // reports true. Otherwise the failure is logged with the last error and the
                // message is disposed.
                if (item.RetryCount < MaxRetries && !_stopping)
                {
                    lock (_items)
                    {
                        _items.Add(item);
                    }
                }
                else
                {
                    ApplicationLogging.Instance.Add("Mail", String.Format("Failed to send mail '{0}' to {1}: {2}", item.Message.Subject, item.Message.To, ex.Message), EntryType.Error);
                    item.Dispose();
                }
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = previousCallback;
            }
        }
    }
}
