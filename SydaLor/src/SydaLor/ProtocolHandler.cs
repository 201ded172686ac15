/*
 * Handles a "somail:" protocol request. The constructor strips the prefix and parses the rest as a
 * query string. Execute then either runs a config or upload task directly, or it authenticates
 * against the configured site, downloads the task XML named by the taskid parameter, sorts its
 * mails into open, new, reply, forward and send lists, fills attachment content from the files
 * section, and hands each list to an OutlookMailTask. The parsed parameters and the mail client
 * chosen in the constructor are shared by every getter. Attachment retrieval errors are collected
 * and thrown only after all mails have been handled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SoMailParser;
using ZenreTix;
using ZenreTix.Mail;
using ZenreTix.MailLink;
using ZenreTix.MailLink.Client;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Outlook;
using ZenreTix.MailLink.Utils;
using ZenreTix.SuperID.WinClient;

namespace SydaLor
{
  public class ProtocolHandler
  {
    /// <summary>
    /// Compared case-insensitively against the query and appended to Prefix to build and recognize
    /// Outlook requests.
    /// </summary>
    private const string Outlook = "outlook";
    /// <summary>
    /// Matched against the lowercased query in the constructor, so an upper-case scheme is accepted
    /// too.
    /// </summary>
    internal const string Prefix = "somail:";

    /// <summary>
    /// Filled from the query after the prefix; it stays null when the constructor receives an empty
    /// or non-somail query.
    /// </summary>
    private QueryStringParser _parameters;
    private string _query = string.Empty;
    private string _mailClient = string.Empty;

    public ProtocolHandler(string query)
    {
      // SetMailClient runs after this block because it reads the task id from the parsed
      // parameters.
      if (!string.IsNullOrEmpty(query) && query.ToLower().StartsWith(Prefix))
      {
        _query = query.Substring(Prefix.Length);
        _parameters = new QueryStringParser(_query);
      }

      SetMailClient();
    }

    public void Execute()
    {
      var helper = Utils.GetMailArchiveHelper();

      // The config and upload tasks return before the progress window, url check and
      // authentication, so they need no authenticated session.
      string taskId = GetTaskId();
      if (taskId == "config")
      {
        ConfigureMailLink(helper);
        return;
      }
      else if (taskId == "upload")
      {
        UploadFixedEmail();
        return;
      }

      var progressWindow = new ProgressWindow();
      progressWindow.Description = "Initializing...";
      progressWindow.Show();

      // A url parameter must match the configured site, or becomes the configuration when none
      // exists. Without it the stored web client url is used. Having neither ends the request
      // after a log entry and no exception.
      string url = GetUrl();
      if (!string.IsNullOrEmpty(url))
      {
        progressWindow.Description2 = "Verifying url";
        if (!VerifySourceUrl(helper, url))
        {
          progressWindow.Close();
          WarnUnknownSite(helper, url);
          return;
        }
      }
      else
      {
        url = helper.GetWebClientUrl();
        if (string.IsNullOrEmpty(url))
        {
          Log.TraceError("No configured url, aborting...");
          progressWindow.Close();
          return;
        }
      }

      var siteInfo = helper.GetSiteInfo();
      // Credentials from the request are stored only when none are saved yet. A user value
      // recognized as an authentication token goes into Ticket and anything else into SoUsername,
      // and the password is cleared in both cases. Reinitialize runs whether or not a user value
      // was supplied.
      if (!HasCredentials(siteInfo))
      {
        string user = GetUser();
        if (!string.IsNullOrEmpty(user))
        {
          if (AuthTokenHelper.IsAuthenticationToken(user))
          {
            siteInfo.SoUsername = string.Empty;
            siteInfo.SoPassword = string.Empty;
            siteInfo.Ticket = user;
          }
          else
          {
            siteInfo.SoUsername = user;
            siteInfo.SoPassword = string.Empty;
            siteInfo.Ticket = string.Empty;
          }
          
          siteInfo.Save();
        }

        helper.Reinitialize();
      }

      progressWindow.Description = "Authenticating";
      if (!string.IsNullOrEmpty(url))
      {
        progressWindow.Description2 = "URL: " + url;
      }

      // The exception is thrown after the window is closed, and it carries the url that was tried.
      if (!helper.Authenticate())
      {
        progressWindow.Description2 = "Failed";
        progressWindow.Close();
        throw new Exception("Unable to authenticate with ZenreTix:" + url);
      }
      progressWindow.Description2 = "Success";

      // Mails are sorted by action: open goes to mailList, new to msgs, reply and forward to their
      // own lists, and send to msgsToSend. The lists are processed later in that order, with sends
      // last.
      var mailList = new List<Mail>();
      var msgs = new List<Mail>();
      var msgsToSend = new List<Mail>();
      var msgReply = new List<Mail>();
      var msgForward = new List<Mail>();

      // Per-attachment failures are added here and thrown as one exception at the very end, so a
      // missing document does not stop the other mails.
      string errorMessage = string.Empty;

      if (!string.IsNullOrEmpty(taskId))
      {
        progressWindow.Description = "Processing request...";

        progressWindow.Description2 = "Retrieving task description from: " + url;
        string xml = helper.GetMailTaskInfo(taskId);
        if (!string.IsNullOrEmpty(xml))
        {
          progressWindow.Description = "Parsing task xml";
          progressWindow.Description2 = "Loading xml";

          var doc = new XmlDocument();
          doc.LoadXml(xml);
          // Counts every child of a mails element, including non-mail ones, plus every file
          // element with an id. A count of zero only produces a log entry with the XML dump.
          int nodeCount = 0;

          var preferences = helper.GetPreferences();

          // Only a zenretix root is read. Its mails and files sections are handled in document
          // order, so a files section fills attachments only for mails parsed before it.
          foreach (XmlNode node in doc.ChildNodes)
          {
            if (node.Name == "zenretix")
            {
              foreach (XmlNode childNode in node.ChildNodes)
              {
                progressWindow.Description2 = "Reading node: " + childNode.Name;
                if (childNode.Name == "mails")
                {
                  foreach (XmlNode mailNode in childNode.ChildNodes)
                  {
                    nodeCount++;
                    if (mailNode.Name == "mail")
                    {
                      // Actions are tested in this order: send, reply, forward, new (or open
                      // without documentid), open. An action="open" element with no documentid
                      // therefore lands in msgs as a new mail, and only one carrying documentid
                      // reaches mailList.
                      if (VerifyAttribute(mailNode.Attributes, MailAttribute.Action, MailAction.Send))
                      {
                        // Send mails keep the EnableArchive value that GetMail left on them; no
                        // preference is applied.
                        var m = GetMail(_mailClient, mailNode, helper);
                        msgsToSend.Add(m);
                      }
                      else if (VerifyAttribute(mailNode.Attributes, MailAttribute.Action, MailAction.Reply))
                      {
                        progressWindow.Description2 = "Creating e-mail reply";
                        var m = GetMail(_mailClient, mailNode, helper);
                        m.EnableArchive = preferences.ArchiveRepliesFromZenreTix;
                        msgReply.Add(m);
                      }
                      else if (VerifyAttribute(mailNode.Attributes, MailAttribute.Action, MailAction.Forward))
                      {
                        progressWindow.Description2 = "Creating forward e-mail";
                        var m = GetMail(_mailClient, mailNode, helper);
                        m.EnableArchive = preferences.ArchiveForwardsFromZenreTix;
                        msgForward.Add(m);
                      }
                      // The new mail syntax may use 'to=' instead of 'action="new"' - we need to verify against this extra syntax too
                      else if (VerifyAttribute(mailNode.Attributes, MailAttribute.Action, MailAction.New) || VerifyOldNewMailSyntax(mailNode.Attributes))
                      {
                        progressWindow.Description2 = "Creating new e-mail";
                        var m = GetMail(_mailClient, mailNode, helper);

                        //Calculate whether this new e-mail is an appointment, or simply an e-mail
                        if (!string.IsNullOrEmpty(m.HTMLBody) || !string.IsNullOrEmpty(m.PlainBody)) //Has body text, just send that
                        {
                          m.EnableArchive = preferences.ArchiveAppointmentsFromZenreTix;
                        }
                        else //No body provided, check if it has attachments - if so, send attachments
                        {
                          if (((m.Attachments != null) && (m.Attachments.Count > 0)))
                          {
                            m.EnableArchive = preferences.ArchiveDocumentsFromZenreTix;
                          }
                          else //Neither body or attachments, send e-mail and override e-mail body with SoMail body
                          {
                            //Archive e-mail communication
                            m.EnableArchive = preferences.ArchiveMailSentFromZenreTix;

                            // When archiving to associates is off, a single recipient with a
                            // non-zero AssociateId turns off archiving for the whole mail.
                            if (m.EnableArchive && (preferences.ArchiveMailToAssociates == false)) //Archive e-mail communications, but not if recipient is an associate
                            {
                              foreach (MailAddress recipient in m.AllRecipients)
                              {
                                if (recipient.AssociateId != 0)
                                {
                                  m.EnableArchive = false;
                                  break;
                                }
                              }
                            }
                          }

                          // This is reached for any new mail without body text, with or without
                          // attachments. HTMLBody is replaced by the body the helper builds from
                          // the substitution variables.
                          if (preferences.UseSoMailBody)
                          {
                            progressWindow.Description2 = "Retrieve default ZenreTix e-mail body";
                            // The ids come from the sender's associate and the first To recipient;
                            // a missing sender or recipient gives 0.
                            var senderId = (m.From == null ? 0 : m.From.AssociateId);
                            var recipientPerson = (m.To == null ? null : m.To.FirstOrDefault());
                            var personId = 0;
                            var contactId = 0;
                            if (recipientPerson != null)
                            {
                              personId = recipientPerson.PersonId;
                              contactId = recipientPerson.ContactId;
                            }
                            var variables = new SubstitutionVariables()
                            {
                              ContactId = contactId,
                              PersonId = personId,
                              AssociateId = senderId
                            };

                            m.HTMLBody = helper.GetSoMailBody(variables);
                          }
                        }

                        msgs.Add(m);
                      }
                      else if (VerifyAttribute(mailNode.Attributes, MailAttribute.Action, MailAction.Open))
                      {
                        var m = GetMail(_mailClient, mailNode, helper);
                        mailList.Add(m);
                      }
                    }
                  }
                }
                else if (childNode.Name == "files")
                {
                  int fileNodeCount = 0;

                  foreach (XmlNode fileNode in childNode.ChildNodes)
                  {
                    // File elements without an id attribute are skipped and not counted.
                    if (fileNode.Name == "file" && fileNode.Attributes["id"] != null)
                    {
                      nodeCount++;
                      fileNodeCount++;

                      string id = fileNode.Attributes["id"].Value;
                      string content = string.Empty;
                      int documentId = 0;
                      foreach (XmlNode attribute in fileNode.ChildNodes)
                      {
                        if (attribute.Name == "content")
                        {
                          content = attribute.InnerText;
                        }
                        else if (attribute.Name == "documentid")
                        {
                          // An unparsable documentid leaves documentId at 0, so
                          // AppendAttachmentContent falls back to the base64 content.
                          Int32.TryParse(attribute.InnerText, out documentId);
                        }
                      }

                      // The total counts all child nodes of files, including skipped ones.
                      // Example: three nodes where one lacks an id show 1/3 and then 2/3.
                      progressWindow.Description2 = "Retrieving attachment " + fileNodeCount + "/" + childNode.ChildNodes.Count;
                      // Only new and sent mails receive file content; reply, forward and open
                      // mails are not searched.
                      errorMessage += AppendAttachmentContent(helper, msgs, id, documentId, content);
                      errorMessage += AppendAttachmentContent(helper, msgsToSend, id, documentId, content);
                    }
                  }
                }
              }
            }
          }
          if (nodeCount == 0)
          {
            Log.Trace("We were invoked to do work, but was given an empty task-xml! This is most likely an error in CRM.Web!");
            Log.Trace(string.Format("XML-dump: {0}", xml));
          }
        }
        else
        {
          // The reported url is the stored web client url, which may differ from a url passed in
          // the request.
          string mailTaskUrl = helper.GetWebClientUrl();
          errorMessage += "Unable to retrieve task description from ZenreTix.Web.\n\n";
          errorMessage += "ID: " + taskId + "\n";
          errorMessage += "URL: " + mailTaskUrl;
          errorMessage += "\n";
          progressWindow.Close();
          throw new Exception(errorMessage);
        }
      }

      progressWindow.Description = "Performing tasks";

      var startClient = GetStartClient();

      if (_mailClient.ToLower() != Outlook)
      {
        progressWindow.Close();
        throw new NotSupportedException("MailClient '" + _mailClient + "' is not a supported ZenreTix email client.");
      }

      var task = new OutlookMailTask();
      // Only the raw start=1 parameter launches the client before any mail is handled.
      if (startClient)
      {
        progressWindow.Description2 = "Starting e-mail client";
        task.StartClient();
      }

      foreach (var m in mailList)
      {
        progressWindow.Description2 = "Opening existing e-mail";
        task.OpenMail(m);
      }

      foreach (var m in msgs)
      {
        progressWindow.Description2 = "Creating new e-mail";
        task.OpenNewMail(m);
      }

      foreach (var m in msgReply)
      {
        progressWindow.Description2 = "Replying to e-mail";
        task.ReplyToMail(m);
      }

      foreach (var m in msgForward)
      {
        progressWindow.Description2 = "Forwarding e-mail";
        task.ForwardMail(m);
      }

      //Sending e-mails can take some time, so show progress
      if (msgsToSend.Count > 1)
      {
        progressWindow.Description = "Sending e-mails...";
        progressWindow.ShowProgress = true;
        progressWindow.UpdateProgress(0, msgsToSend.Count);
      }
      else
      {
        // With zero or one mail only the secondary text changes, but UpdateProgress is still
        // called once per sent mail below.
        progressWindow.Description2 = "Sending single e-mail...";
      }

      int counter = 0;
      foreach (var m in msgsToSend)
      {
        task.SendNewMail(m);

        progressWindow.UpdateProgress(++counter, msgsToSend.Count);
      }

      // Each access parses the raw batchTaskId parameter. A null value gives 0 and skips the
      // export; a non-numeric value throws FormatException after all mails were handled.
      if (ImportBatchTaskId > 0)
      {
        progressWindow.Description2 = "Exporting contacts";
        task.ExportToImport(ImportBatchTaskId);
      }

      progressWindow.Description = "Cleaning up...";
      // This is reached only when every mail action above returned without throwing.
      helper.DeleteMailTaskInfo(taskId);

      progressWindow.Description2 = "Done...";
      progressWindow.Close();

      // When UnsentDraftRepair holds a non-zero document id, a separate process is started to
      // retry the upload. This happens before the collected error message is thrown.
      if (UnsentDraftRepair.UploadDocumentId != 0)
      {
        QueueDocumentUploadInNewProcess(UnsentDraftRepair.UploadDocumentId, UnsentDraftRepair.UploadFilename);
      }

      if (!string.IsNullOrEmpty(errorMessage))
        throw new Exception("Error occurred:\n" + errorMessage);
    }

    /// <summary>
    /// Any one of ticket, username or refresh token counts. A password alone does not, and a null
    /// site info means no credentials.
    /// </summary>
    private bool HasCredentials(SiteInfo siteInfo)
    {
      return (siteInfo != null && (!string.IsNullOrWhiteSpace(siteInfo.Ticket) || !string.IsNullOrWhiteSpace(siteInfo.SoUsername) || !string.IsNullOrWhiteSpace(siteInfo.RefreshToken)));
    }

    /// <summary>
    /// Builds a Mail either from a stored document (documentid attribute) or from the element's
    /// children. The two sources are exclusive, so child elements are ignored when documentid is
    /// present. A null node yields an empty Mail.
    /// </summary>
    private Mail GetMail(string mailClient, XmlNode node, MailArchiveHelper mah)
    {
      var m = new Mail();

      if (node != null)
      {
        if (node.Attributes != null && node.Attributes["documentid"] != null)
        {
          //Try to retrieve the document from ZenreTix
          int documentId = 0;
          // An unparsable id and a document the helper cannot return both throw, which aborts the
          // whole Execute call.
          if (Int32.TryParse(node.Attributes["documentid"].Value, out documentId))
          {
            m.DocumentId = documentId;
            var stream = mah.GetDocumentStream(documentId);
            if (stream != null)
            {
              //Saving the content to disk is due to restrictions in the COM-API for outlook,
              //Outlook will open the generated mail in edit mode if the body content is a stream instead of a string, thus the current implementation
              string fileExtension = ".somail"; //In case the filename isn't set
              // Example: filename="offer.msg" gives a temp file ending in ".msg".
              if (node.Attributes["filename"] != null)
              {
                fileExtension = Path.GetExtension(node.Attributes["filename"].Value);
              }

              m.Filename = Utils.GetTempFileName(fileExtension);
              var fileStream = File.Create(m.Filename);
              var fileWriter = new BinaryWriter(fileStream);

              var documentStream = stream.GetStream();

              // Copies in 102400-byte chunks until Read returns 0.
              const int bufferSize = 1024 * 100;
              var fileData = new byte[bufferSize];

              var length = documentStream.Read(fileData, 0, fileData.Length);
              while (length > 0)
              {
                fileWriter.Write(fileData, 0, length);
                length = documentStream.Read(fileData, 0, fileData.Length);
              }

              // The temp file stays on disk under m.Filename for the mail task to open.
              fileWriter.Close();
              fileStream.Close();
              documentStream.Close();
            }
            else
            {
              throw new Exception("Unable to retrieve document with id " + documentId);
            }
          }
          else
          {
            throw new Exception("Unable to parse documentid value: '" + node.Attributes["documentid"].Value + "'");
          }
        }
        else
        {
          // Unknown child names are ignored. A repeated to, cc or bcc element appends to the same
          // list, while a repeated subject or body overwrites the earlier one.
          foreach (XmlNode attribute in node.ChildNodes)
          {
            if (attribute.Name == "subject")
            {
              m.Subject = (attribute.InnerText ?? "").Trim();
            }
            else if (attribute.Name == "to")
            {
              GetRecipients(m.To, attribute);
            }
            else if (attribute.Name == "cc")
            {
              GetRecipients(m.Cc, attribute);
            }
            else if (attribute.Name == "bcc")
            {
              GetRecipients(m.Bcc, attribute);
            }
            else if (attribute.Name == "htmlbody")
            {
              m.HTMLBody = attribute.InnerText;
            }
            else if (attribute.Name == "plainbody")
            {
              m.PlainBody = attribute.InnerText;
            }
            else if (attribute.Name == "attachments")
            {
              GetAttachments(m.Attachments, attribute.ChildNodes);
            }
          }
        }
      }

      return m;
    }

    /// <summary>
    /// Only attachment elements are taken. Each Attachment is built from its node and gets its
    /// content later from the files section by matching Id.
    /// </summary>
    private void GetAttachments(List<Attachment> attachments, XmlNodeList nodes)
    {
      if (nodes != null)
      {
        foreach (XmlNode node in nodes)
        {
          if (node.Name == "attachment")
          {
            attachments.Add(new Attachment(node));
          }
        }
      }
    }

    /// <summary>
    /// Accepts two forms: a text-only element holding one or more addresses, or an element with
    /// child elements that MailAddress reads as one recipient.
    /// </summary>
    private void GetRecipients(List<MailAddress> target, XmlNode node)
    {
      if (node != null)
      {
        string chunk = string.Empty;
        if (node.ChildNodes == null || node.SelectNodes("*").Count == 0) // plain text: no elements, the text is its one child
        {
          chunk = node.InnerText;
          //If there are more than one recipient in this 'chunk' (to, and cc has this), we MUST split it up before we add it to the db
          //otherwise a single email like the following would be added as a single recipient - wrong:
          //first@example.com,second@example.com
          string[] recipients = null;

          if (chunk.IndexOf('@') != chunk.LastIndexOf('@'))
          {
            if (chunk.IndexOf(';') != -1)
            {
              recipients = chunk.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
              recipients = chunk.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
          }
          else
          {
            recipients = new string[] { chunk };
          }

          foreach (string s in recipients)
          {
            target.Add(new MailAddress(s));
          }

          return;
        }

        //Else, just add it - it has already been split up
        target.Add(new MailAddress(node));
      }
    }

    /// <summary>
    /// Exact, case-sensitive value match; a missing collection or attribute gives false.
    /// </summary>
    private bool VerifyAttribute(XmlAttributeCollection attributes, string name, string value)
    {
      return attributes != null && attributes[name] != null && attributes[name].Value == value;
    }

    /// <summary>
    /// True for action="open" without a documentid attribute. Execute treats this form as a new
    /// mail, and tests it only after the explicit new action.
    /// </summary>
    private bool VerifyOldNewMailSyntax(XmlAttributeCollection attributes)
    {
      return VerifyAttribute(attributes, MailAttribute.Action, MailAction.Open) && //new syntax doesn't have this, and since we're asking for OLD syntax, the new syntax is too
            !VerifyAttributeExist(attributes, MailAttribute.DocumentId);
    }

    private bool VerifyAttributeExist(XmlAttributeCollection attributes, string name)
    {
      return (attributes != null && attributes[name] != null);
    }

    /// <summary>
    /// Fills every attachment whose Id matches and has no stream yet, so a later file with the same
    /// id does not replace earlier content. A non-zero documentId wins over base64 content, and
    /// merge attachments use the given contact and person ids. Returns one error line per
    /// attachment whose document could not be fetched.
    /// </summary>
    private string AppendAttachmentContent(MailArchiveHelper helper, List<Attachment> attachments, string id, int contactId, int personId, int documentId, string base64Content)
    {
      string message = string.Empty;

      foreach (Attachment attachment in attachments)
      {
        if (attachment.Id == id && attachment.Stream == null)
        {
          if (documentId != 0)
          {
            DocumentStream stream = null;
            try
            {
              if (attachment.MergeDocument)
              {
                stream = helper.GetMergedDocument(contactId, personId, documentId);
              }
              else
              {
                stream = helper.GetDocumentStream(documentId);
              }
            }
            catch (Exception e)
            {
              Log.TraceError("Error appending attachment content.", e);
            }
            if (stream != null)
            {
              attachment.Stream = stream.GetStream();
            }
            else
            {
              message += "Unable to retrieve document from ZenreTix(" + documentId + ")\n";
            }
          }
          else if (!string.IsNullOrEmpty(base64Content))
          {
            //Would have been better to do this with a StreamReader? but it doesnt guarantee that the converted number of bytes match what's in the stream
            //Also didnt want to write this to disk because of cleanup issues
            attachment.Stream = new MemoryStream();
            // Convert.FromBase64String throws FormatException on invalid input, and it is not
            // caught here.
            new BinaryWriter(attachment.Stream).Write(Convert.FromBase64String(base64Content));
          }
        }
      }

      return message;
    }

    /// <summary>
    /// Mails without attachments are skipped. The merge ids come from the first To recipient, or
    /// are 0 when there is none.
    /// </summary>
    private string AppendAttachmentContent(MailArchiveHelper helper, List<Mail> mails, string id, int documentId, string base64Content)
    {
      string message = string.Empty;

      foreach (var mail in mails)
      {
        if (mail.Attachments != null && mail.Attachments.Count > 0)
        {
          int contactId = 0;
          int personId = 0;
          if (mail.To.Count > 0 && mail.To[0] != null)
          {
            contactId = mail.To[0].ContactId;
            personId = mail.To[0].PersonId;
          }
          message += AppendAttachmentContent(helper, mail.Attachments, id, contactId, personId, documentId, base64Content);
        }
      }

      return message;
    }

    /// <summary>
    /// "outlook" anywhere in the query selects Outlook, not only directly after the prefix. Config
    /// and upload tasks also get Outlook. Anything else throws, which makes the constructor fail.
    /// </summary>
    private void SetMailClient()
    {
      if (_query.IndexOf(Outlook, StringComparison.OrdinalIgnoreCase) != -1)
      {
        _mailClient = Outlook;
        return;
      }

      //Configuring MailLink should always use Outlook
      if (string.Compare(GetTaskId(), "config", StringComparison.OrdinalIgnoreCase) == 0)
      {
        _mailClient = Outlook;
        return;
      }
      // Adding a fixed small window with upload errors is the only client who's requesting uploads
      //end of relevance - We dont have to know which e-mail client, since it will trigger a real mail-launch which is not the point of this is
      if (string.Compare(GetTaskId(), "upload", StringComparison.OrdinalIgnoreCase) == 0)
      {
        _mailClient = Outlook;
        return;
      }

      throw new Exception("No e-mail client specified in query: " + _query);
    }

    private bool GetStartClient()
    {
      // Only the exact raw value "1" counts, and this parameter is not Base64-decoded, unlike
      // user, url, configdata and taskid.
      return _parameters["start"] == "1";
    }

    private string GetUser()
    {
      return Base64.Decode(_parameters["user"]);
    }

    private string GetUrl()
    {
      return Base64.Decode(_parameters["url"]);
    }

    private string GetConfigData()
    {
      return Base64.Decode(_parameters["configdata"]);
    }

    private string GetTaskId()
    {
      return Base64.Decode(_parameters["taskid"]);
    }

    public static bool IsOutlookRequest(string protocol)
    {
      // Static test for the "somail:outlook" prefix, ignoring case; a null protocol gives false.
      string outlookRequestPrefix = Prefix + Outlook;
      return (protocol ?? "").StartsWith(outlookRequestPrefix, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// ZenreTix Web calls MailLink to see if it's awake and to check if it's responsive.
    /// In that case we need to check if the user is calling from a non-valid server.
    /// </summary>
    /// <param name="helper"></param>
    /// <param name="url"></param>
    /// <returns></returns>
    private bool VerifySourceUrl(MailArchiveHelper helper, string url)
    {
      // Stays true unless a configured site has a different url. A request url with no site
      // configured is accepted and, when a user is supplied, saved as the new configuration.
      bool isValidUrl = true;
      if (!string.IsNullOrEmpty(url))
      {
        var siteInfo = helper.GetSiteInfo();
        var currentUrl = siteInfo?.ServiceUrl;
        var user = GetUser();

        if (string.IsNullOrEmpty(currentUrl))
        {
          // site is not configured
          if (user != null)
          {
            // if Web passes SoUsername on the url it means it wants to configure MailLink.

            siteInfo = new SiteInfo(url);
            siteInfo.SoUsername = user;
            siteInfo.UseClient = ClientType.Windows;

            siteInfo.Save();
            helper.Reinitialize();
          }
        }
        else
        {
          // site is already configured. 
          // So only proceed if this request is coming from the same site url as MailLink is already configured for.
          var urlComparer = new FlexibleUrlComparer();
          // Uses the four-argument comparison, unlike IsSameUrl, which uses the two-argument form.
          var isSameUrl = urlComparer.Equals(currentUrl, url, true, true);

          if (!isSameUrl)
            return false;
        }
      }

      return isValidUrl;
    }

    /// <summary>
    /// Reads the raw batchTaskId parameter, not Base64-decoded, on every access.
    /// </summary>
    private int ImportBatchTaskId { get { return Convert.ToInt32(_parameters["batchTaskId"]); } }

    /// <summary>
    /// Saves the candidate without asking only when nothing is configured. A candidate that passes
    /// IsEquivalentOrBetterThan is dropped, and any other candidate is saved only if the user
    /// answers Yes.
    /// </summary>
    private void ConfigureMailLink(MailArchiveHelper helper)
    {
      var current = helper.GetSiteInfo();

      // Who has a right to overwrite existing configuration?

      var candidate = GetSiteInfoFromQueryString();

      if (candidate == null) return; // The candidate does not come with proper references, so leave it alone

      if (current == null) // Nothing is configured, so anyone can configure Mail Link
      {
        candidate.Save();
        return;
      }

      if (IsEquivalentOrBetterThan(current, candidate))
      {
        return; // The candidate adds nothing new, so leave it alone
      }

      // With a ServiceUrl set, the site url is shown; otherwise CsURL is shown.
      var currentServiceUrlToDisplay = !string.IsNullOrEmpty(current.ServiceUrl) ? current.SiteUrl : current.CsURL; //36480: Showing both old & new config values to user
      var candidateServiceUrlToDisplay = !string.IsNullOrEmpty(candidate.ServiceUrl) ? candidate.SiteUrl : candidate.CsURL; //36480: Showing both old & new config values to user

      string currentCompanyName = string.IsNullOrEmpty(current.Name) ? "unset" : current.Name; //36688: Showing both old & new config values to user
      string candidateCompanyName = string.IsNullOrEmpty(candidate.Name) ? "unset" : candidate.Name; //36688: Showing both old & new config values to user

      // The candidate would overwrite the existing configuration, so get the user's OK...
      var doIt = MessageBox.Show("ZenreTix Web is requesting permission to configure MailLink.\n" +
                        "\n" +
                        string.Format("Currently configured site: {0} ({1})\n", currentCompanyName, currentServiceUrlToDisplay) + //36480 and 36688
                        string.Format("Site requesting permission: {0} ({1})\n", candidateCompanyName, candidateServiceUrlToDisplay) + //36480 and 36688
                        "\n" +
                        "If this is the first time you are using ZenreTix Web with Maillink, this is normal. " +
                        "If you don't know why you are seeing this message, you should decline.\n" +
                        "\n" +
                        "Allow ZenreTix Web to configure MailLink?",
                        ResourceStrings.ML_PRODUCT_NAME,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question);

      if (doIt == DialogResult.Yes)
      {
        candidate.Save();
      }
    }

    private void WarnUnknownSite(MailArchiveHelper helper, string url)
    {
      // Only shows a message; the stored configuration is left unchanged.
      var current = helper.GetSiteInfo();
      var currentCompanyName = string.IsNullOrEmpty(current.Name) ? "unset" : current.Name; //36688: Showing both old & new config values to user
      var currentServiceUrlToDisplay = !string.IsNullOrEmpty(current.ServiceUrl) ? current.SiteUrl : current.CsURL; //36480: Showing both old & new config values to user

      MessageBox.Show("Unknown installation of ZenreTix Web is trying to access MailLink.\n" +
                        "\n" +
                        string.Format("Currently configured site: {0} ({1})\n", currentCompanyName, currentServiceUrlToDisplay) + //36480
                        string.Format("Unknown site trying to access MailLink: {0}\n", url) +
                        "\n" +
                        "If you want to use MailLink with this site instead you must manually reconfigure MailLink first.",
                        ResourceStrings.ML_PRODUCT_NAME,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
    }

    /// <summary>
    /// Check whether the candidate site info is not dubious in comparison with the original one.
    /// -The candidate urls must be configured in the original and be the same
    /// -All username must match
    /// </summary>
    /// <param name="original"></param>
    /// <param name="candidate"></param>
    /// <returns></returns>
    private static bool IsEquivalentOrBetterThan(SiteInfo original, SiteInfo candidate)
    {
      // Each url the candidate sets must already be set in the original and compare equal; urls
      // the candidate leaves empty are not checked. Example: an original with only ServiceUrl and
      // a candidate with a CsURL returns false, so the user is asked.
      bool isOriginalServiceUrl = !string.IsNullOrEmpty(original.ServiceUrl);
      bool isOriginalCsUrl = !string.IsNullOrEmpty(original.CsURL);
      bool isCandidateServiceUrl = !string.IsNullOrEmpty(candidate.ServiceUrl);
      bool isCandidateCsUrl = !string.IsNullOrEmpty(candidate.CsURL);

      if (isCandidateServiceUrl && !isOriginalServiceUrl)
        return false;

      if (isCandidateCsUrl && !isOriginalCsUrl)
        return false;

      if (isCandidateServiceUrl && !IsSameUrl(original.ServiceUrl, candidate.ServiceUrl))
        return false;

      if (isCandidateCsUrl && !IsSameUrl(original.CsURL, candidate.CsURL))
        return false;

      // Usernames are compared case-insensitively and only when both are set, so a candidate
      // without a username passes this check.
      var isOriginalSoUserName = !string.IsNullOrWhiteSpace(original.SoUsername);
      var isCandidateSoUserName = !string.IsNullOrWhiteSpace(candidate.SoUsername);
      if ((isOriginalSoUserName & isCandidateSoUserName) && !string.Equals(original.SoUsername, candidate.SoUsername, StringComparison.InvariantCultureIgnoreCase))
        return false;

      return true;
    }
    private static bool IsSameUrl(string url1, string url2)
    {
      var urlComparer = new FlexibleUrlComparer();
      return urlComparer.Equals(url1, url2);
    }

    /// <summary>
    /// The configdata value is Base64-decoded and parsed as a query string whose values are
    /// Base64-decoded as well. The username comes from the outer user parameter.
    /// </summary>
    private SiteInfo GetSiteInfoFromQueryString()
    {
      string soUserName = GetUser();
      var parameters = new QueryStringParser(GetConfigData(), Base64.Decode);
      string userSuperIdTicket = parameters["ticket"];
      string companyName = parameters["companyName"];

      // The flag requires a non-empty username and company name; the ticket is not checked, and
      // the url is checked next.
      bool haveUserSuperIdTicket = true;
      string[] tmpArray = { soUserName, companyName };
      foreach (var param in tmpArray)
      {
        haveUserSuperIdTicket = haveUserSuperIdTicket && !string.IsNullOrEmpty(param);
      }

      if (!haveUserSuperIdTicket)
        return null;

      string currentUrl = GetUrl();
      if (string.IsNullOrEmpty(currentUrl))
        return null;

      var uriBuilder = new UriBuilder(currentUrl);

      if (!string.IsNullOrEmpty(uriBuilder.Path)) //For OTW instance include MailLink path if have not include yet
      {
        if (!uriBuilder.Path.Contains("MailLinkService"))
        {
          if (!uriBuilder.Path.EndsWith("/"))
          {
            uriBuilder.Path = uriBuilder.Path + "/";
          }

          uriBuilder.Path = uriBuilder.Path + @"Services/MailLinkService.svc";
        }
      }

      var siteInfo = new SiteInfo(uriBuilder.Uri.ToString(), companyName);
      siteInfo.SoUsername = soUserName;
      siteInfo.Ticket = userSuperIdTicket;
      siteInfo.UseClient = ClientType.Windows;
      // IsConfigured is false on every candidate built here.
      siteInfo.IsConfigured = false;
      return siteInfo;
    }


    /// <summary>
    /// Due to a bug that archived mails as unsent drafts, we're queueing up a new attempt to upload the previously failed e-mail
    /// </summary>
    /// <param name="uploadDocumentId"></param>
    /// <param name="uploadFilename"></param>
    private void QueueDocumentUploadInNewProcess(int uploadDocumentId, string uploadFilename)
    {
      //Replace the query string
      var executingExe = Assembly.GetEntryAssembly().Location;
      // Relaunches the entry executable with a somail upload url, so the retry runs through the
      // constructor and the upload branch of Execute in another process. Process.Start does not
      // wait for that process.
      var url = GetUploadUrlFor(uploadDocumentId, uploadFilename);

      var info = new ProcessStartInfo();
      info.FileName = executingExe;
      info.Arguments = url;

      var process = new Process();
      process.StartInfo = info;

      process.Start();
    }

    private string GetUploadUrlFor(int documentId, string fileName)
    {
      try
      {
        // Each key gets a Base64-encoded value, giving
        // somail:outlook&taskid=…&user=…&documentId=…&filename=…. The keys match those read by
        // GetTaskId, GetUser and UploadFixedEmail. Any exception while encoding makes the method
        // return null.
        var url = Prefix + _mailClient;
        Action<string, string> encode = (key, value) =>
        {
          var encodedValue = Base64.Encode(value);
          url += "&" + key + "=" + encodedValue;
        };

        encode("taskid", "upload");
        encode("user", GetUser());
        encode("documentId", documentId.ToString());
        encode("filename", fileName);

        return url;
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Due to a bug that archived mails as unsent drafts, we're queueing up a new attempt to upload the previously failed e-mail
    /// </summary>
    private void UploadFixedEmail()
    {
      try
      {
        // Int32.Parse throws on a non-numeric id. Every exception here goes to ErrorHandler.Handle
        // instead of leaving Execute.
        int documentId = Int32.Parse(Base64.Decode(_parameters["documentId"]));
        var filename = Base64.Decode(_parameters["filename"]);

        var bufferSize = LocalPreferences.Instance.BufferSize;

        var mailLink = new MailLinkFactory().GetMailLinkService();

        UnsentDraftRepair.UploadFixedEmail(mailLink, documentId, filename, bufferSize);
      }
      catch (Exception ex)
      {
        ErrorHandler.Handle(ex);
      }
    }
  }
}
