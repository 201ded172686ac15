/*
 * Declares the operations a mail client wrapper offers: starting the client, acting on one mail,
 * or exporting a batch task by its ID.
 */
using ZenreTix.Mail;

namespace SydaLor
{

    interface IMailTask
    {
        
        void StartClient();
        void OpenMail(Mail mail);
        void OpenNewMail(Mail mail);
        void SendNewMail(Mail mail);
        void ReplyToMail(Mail mail);
        void ForwardMail(Mail mail);
        void ExportToImport(int batchTaskId);

    }
}
