/*
 * Connects Outlook's COM object model to a MailLink client. It finds the mail items selected in
 * the active Outlook window, wraps them as ISoMailItem, and hands them to MailLink to archive as
 * documents, attachments, requests or tasks, to look up senders, and to add recipients or
 * downloaded attachments. It can also build a new mail from a template. The constructor creates
 * the MailLink client, sets its export strategies, and runs a health test that throws if the
 * Redemption-backed objects cannot be created. Several commands run through UISafeExecute, which
 * turns exceptions into a message box. The GetCan... queries swallow every exception and answer
 * false, and COM references are released explicitly before a collection is forced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using OLApp = Microsoft.Office.Interop.Outlook.Application;
using Exception = System.Exception;
using Action = System.Action;
using System.Runtime.InteropServices;
using ZenreTix.MailLink.Client;
using ZenreTix.MailLink.Core;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using ZenreTix.MailLink.Outlook;
using ZenreTix.MailLink.Outlook.Export;
using System.Windows.Forms;
using DocumentInfo = ZenreTix.Mail.DocumentInfo;
using System.Threading;
using System.IO;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Controls.Windows;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Client.Helpers;
using ZenreTix.MailLink.Controls;

namespace ZenreTix.Ribbon.Outlook
{
	/// <summary>
	/// Holds one MailLink client, created in the constructor, and the Outlook application passed
	/// in; Service, MailClient and MailClientVersion forward straight to that client.
	/// </summary>
	public class OutlookMailLinkAdapter
	{
		/// <summary>
		/// Every method wraps its body in a using over Logblock.Invoke(), so the returned block is
		/// disposed when the method leaves, whether by return or by exception.
		/// </summary>
		private static Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("OutlookMailLinkAdapter");

		private MailLink.Client.MailLink _mailLink;
		/// <summary>
		/// Other members read _mailLink each time they run, so assigning a new client here takes
		/// effect on the next call.
		/// </summary>
		public MailLink.Client.MailLink MailLink
		{
			get { return _mailLink; }
			set { _mailLink = value; }
		}

		private Microsoft.Office.Interop.Outlook.Application _outlook;

		/// <summary>
		/// True only while the parameterless-window GetSelectedMailItems runs; its finally block
		/// resets it even if selection fails.
		/// </summary>
		public bool IsGettingSelectedItems { get; set; }

		public IMailLinkService5 Service
		{
			get { return _mailLink.Service; }
		}

		public string MailClient
		{
			get { return _mailLink.MailClient; }
			set { _mailLink.MailClient = value; }
		}

		public string MailClientVersion
		{
			get { return _mailLink.MailClientVersion; }
			set { _mailLink.MailClientVersion = value; }
		}

		/// <summary>
		/// Order matters: ExportStrategies must be set before any archive call, and SelfHealthTest
		/// runs last; its ApplicationException propagates out of the constructor, so no adapter is
		/// returned when the test fails.
		/// </summary>
		public OutlookMailLinkAdapter(OLApp outlook)
		{
			_mailLink = new MailLink.Client.MailLink();
			_mailLink.ExportStrategies = ExportStrategy.GetStrategies();
			_outlook = outlook;

			SelfHealthTest();
		}

		public void SelfHealthTest()
		{
			using (Logblock.Invoke())
			{
				TestRedemptionObjects();
			}
		}

		/// <summary>
		/// Calls each of the three SafeItem factories and collects every failure instead of
		/// stopping at the first, so one message can report all the objects that could not be
		/// created.
		/// </summary>
		private void TestRedemptionObjects()
		{
			using (Logblock.Invoke())
			{
				Dictionary<string, Func<object>> objectsToTest = new Dictionary<string, Func<object>>
				{
					{"MailItem", SafeItem.GetMailItem},
					{"MapiUtils", SafeItem.GetMapiUtils},
					{"RDOSession", () => SafeItem.GetRDOSession()}
				};

				List<string> dllErrors = new List<string>();

				foreach (var objectToTest in objectsToTest)
				{
					try
					{
						object o = objectToTest.Value();
						if (o == null)
						{
							// Turning a null result into an exception sends it to the same catch,
							// so a null counts as a failed creation.
							throw new System.NullReferenceException("SafeItem returned null.");
						}
					}
					catch (Exception ex)
					{
						string error = string.Format("Unable to create object of type \"{0}\": {1}", objectToTest.Key, ex);
						dllErrors.Add(error);
					}
				}

				// If, for example, only RDOSession fails, the message holds that one line; it is
				// logged, shown to the user, then thrown.
				if (dllErrors.Count > 0)
				{
					string errors = string.Join(Environment.NewLine, dllErrors.ToArray());
					string error = string.Format("The following errors were encountered. MailLink will exit: {0}", errors);

					Log.TraceError(error);
					MessageBox.Show(error, ResourceStrings.ML_PRODUCT_NAME);
					throw new ApplicationException(error);
				}
			}
		}

		/// <summary>
		/// Returns the accepted flag that MailLink hands back through its out parameter.
		/// </summary>
		public bool ShowPreferenceDialog()
		{
			bool accepted;
			_mailLink.ShowPreferenceDialog(out accepted);
			return accepted;
		}

		/// <summary>
		/// Return convention: "" for an empty collection; for a single item, its description ("" if
		/// it is not archived); for several items, a single space when every item is archived and
		/// "" otherwise. Example: two archived items give " ", while two items whose first is not
		/// archived give "" after one lookup.
		/// </summary>
		public string GetArchivedStatus(SoMailItemCollection mailItemInstances)
		{
			using (Logblock.Invoke())
			{
				if (mailItemInstances.Length == 0)
				{
					return "";
				}

				string archivedMailDesc = "";
				bool errorOrMultipleDesc = false;

				foreach (var mailItemInstance in mailItemInstances)
				{
					archivedMailDesc = GetArchivedMailDescription(mailItemInstance);

					// The flag is sticky, and an empty description can come from an unarchived
					// item, a missing id, a service that is not ready, or a caught error; once it
					// is set, the result can only be "", so the loop stops.
					errorOrMultipleDesc = errorOrMultipleDesc || String.IsNullOrEmpty(archivedMailDesc);
					if (errorOrMultipleDesc)
					{
						// It is sufficient to know that there is more than one this becomes ambigous.
						break;
					}
				}
				string result = null;
				if (mailItemInstances.Length == 1)
				{
					result = archivedMailDesc;
				}
				else
				{
					result = errorOrMultipleDesc ? "" : " ";
				}

				mailItemInstances = null;
				// Forces a collection through GarbageHelper before returning, like the other entry
				// points that walk Outlook items.
				GarbageHelper.ForceGC();
				return result;
			}
		}

		/// <summary>
		/// Gives the formatted "already archived" text with ArchivedAt and ArchivedBy only when the
		/// service is ready, the item has a UniqueID and the state says it is archived; every other
		/// path, including a logged error, yields String.Empty.
		/// </summary>
		private string GetArchivedMailDescription(ISoMailItem mailItemInstance)
		{
			string result;
			using (Logblock.Invoke())
			{
				result = String.Empty;
				try
				{
					if (Service.IsReady())
					{
						// The delegate writes into the captured result variable, and the method
						// returns that variable rather than SafeServiceExecute's return value.
						MailLink.SafeServiceExecute<string>(delegate
						{
							string id = mailItemInstance.UniqueID;

							if (!string.IsNullOrEmpty(id))
							{
								DocumentArchivedState state = Service.GetDocumentArchivedState(id);
								if (state.IsArchived)
								{
									result = string.Format(ResourceStrings.ML_EMAIL_ALREADY_ARCHIVED_MESSAGE, state.ArchivedAt, state.ArchivedBy);
								}
							}

							return result;
						}, String.Empty, false);
					}
				}
				catch (ThreadAbortException)
				{
					// Rethrown explicitly so a thread abort skips the general handler and its
					// error log.
					throw;
				}
				catch (Exception ex)
				{
					Log.TraceError("Error getting document archived-state: " + ex.Message);
				}
				return result;
			}
		}

		private bool IsOutbox(MAPIFolder folder)
		{
			// Walks Application, then Session, then the default Outbox folder, and compares that
			// folder's EntryID string with the given folder's EntryID.
			var currentFolder = ComSafeHelper.For(_outlook).With(i => i.Session).With(i => i.GetDefaultFolder(OlDefaultFolders.olFolderOutbox)).Do(i => i.EntryID);
			return currentFolder == folder.EntryID;
		}

		private bool IsOutbox(Explorer explorer)
		{
			if (explorer == null)
			{
				return false;
			}
			// Checks the explorer's CurrentFolder; a null explorer counts as not the Outbox.
			return ComSafeHelper.For(explorer).With(i => i.CurrentFolder).Do(i => IsOutbox(i));
		}

		/// <summary>
		/// Unlike the UISafeExecute commands, this shows no message box: a null ArchiveInfo or any
		/// exception gives false, and exceptions are only logged.
		/// </summary>
		public bool ArchiveMail(ISoMailItem item)
		{
			bool returnValue = false;
			using (Logblock.Invoke())
			{
				try
				{
					Cursor.Current = Cursors.WaitCursor;
					bool outgoing = item.IsOutgoing;
					ArchiveInfo archiveInfo = item.ArchiveInfo;
					if (archiveInfo != null)
					{
						returnValue = ArchiveAsDoc(archiveInfo, item, outgoing);
					}
				}
				catch (Exception e)
				{
					Log.TraceError("Error occurred in ArchiveMail: " + e.Message);
				}
				return returnValue;
			}
		}

		private bool ArchiveAsDoc(ArchiveInfo archiveInfo, ISoMailItem mailItem, bool outgoing)
		{
			using (Logblock.Invoke())
			{
				bool result;
				DocumentInfo docInfo = mailItem.DocumentInfo;
				bool hasAttachments = mailItem.HasAttachments;
				// Arguments go in order: document info, archive info, the item, an export callback
				// that returns a file path, a delete callback, the direction flag, the ".msg"
				// extension, the attachments flag and the "archiveemail" label. The callback reads
				// the strategy name from LocalPreferences on every call, so a changed preference
				// applies to the next archive.
				result = _mailLink.ArchiveDocument(docInfo, archiveInfo, mailItem, (item, includeAttachment) =>
				{
					string strategyName = LocalPreferences.Instance.ExperimentalArchiveStrategy;
					var strategy = ExportStrategy.Get(strategyName);
					return item.ExportMail(strategyName, includeAttachment);
				}, item => item.Delete(), outgoing, ".msg", hasAttachments, "archiveemail");

				// The item is closed with Close(false) only when archiving succeeded and the
				// CloseAfterArchive preference is on.
				if (result && _mailLink.Preferences.CloseAfterArchive)
				{
					mailItem.Close(false);
				}
				return result;
			}
		}

		/// <summary>
		/// A mail without attachments counts as success. A single attachment is archived directly,
		/// with no selection dialog. With several, the user picks from a dialog, and the loop stops
		/// at the first attachment whose archive returns false; if the dialog is cancelled, nothing
		/// is archived and the result is false.
		/// </summary>
		public bool ArchiveAttachments(ISoMailItem item)
		{
			using (Logblock.Invoke())
			{
				return UISafeExecute(delegate
				{
					if (!item.HasAttachments)
					{
						return true;
					}
					if (item.Attachments.Length == 1)
					{
						ISoAttachmentItem attachment = item.Attachments.First();

						var singleDocInfo = new DocumentInfo();
						return ArchiveAttachmemt(item, attachment, singleDocInfo);
					}

					var attachments = item.Attachments;
					var selectedAttachments = GetSelectedAttachmentsFromuser(attachments);

					bool ret = false;

					DocumentInfo docInfo = null;
					foreach (var attachment in selectedAttachments)
					{
						// Each attachment gets a fresh DocumentInfo that keeps the contact,
						// project, sale and person ids held by the previous attachment's
						// DocumentInfo after its archive call.
						docInfo = GetCleanDocumentInfo(docInfo);

						ret = ArchiveAttachmemt(item, attachment, docInfo);
						if (!ret)
						{
							//when the user hit cancel and user said don't exit muliple attachment attachment
							break;
						}
					}
					return ret;
				});
			}
		}

		/// <summary>
		/// Passing null gives a blank DocumentInfo; otherwise only the four link ids are copied,
		/// and every per-file field starts empty.
		/// </summary>
		private DocumentInfo GetCleanDocumentInfo(DocumentInfo docInfo)
		{
			var newDocInfo = new DocumentInfo();
			if (docInfo != null)
			{
				newDocInfo.ContactId = docInfo.ContactId;
				newDocInfo.ProjectId = docInfo.ProjectId;
				newDocInfo.SaleId = docInfo.SaleId;
				newDocInfo.PersonId = docInfo.PersonId;
			}
			return newDocInfo;
		}

		/// <summary>
		/// Returns false without archiving when the mail has no ArchiveInfo.
		/// </summary>
		public bool ArchiveAttachmemt(ISoMailItem mailItem, ISoAttachmentItem attachment, DocumentInfo docInfo)
		{
			using (Logblock.Invoke())
			{
				bool outgoing = mailItem.IsOutgoing;
				ArchiveInfo archiveInfo = mailItem.ArchiveInfo;
				if (archiveInfo != null)
				{
					return ArchiveAttachmemtImpl(archiveInfo, docInfo, attachment, outgoing);
				}
				return false;
			}
		}

		/// <summary>
		/// Every attachment starts selected. OK is enabled only while at least one item is
		/// selected, and Cancel clears all selections before closing with false. The stored window
		/// settings are applied before the dialog is shown and saved back only when it ends with
		/// true.
		/// </summary>
		private IEnumerable<ISoAttachmentItem> GetSelectedAttachmentsFromuser(ISoAttachmentItem[] attachments)
		{
			var model = new AttachmentSelectionViewModel();
			model.Attachments =
				attachments.Select(a => new AttachmentSelectionViewModel.AttachmentItem()
				{
					FileName = a.DocumentInfo.Filename,
					FileSize = (long)a.DocumentInfo.Size,
					DisplaySize = ByteSizeHelper.GetFileSizeText((long)a.DocumentInfo.Size),
					IconImage = IconProvider.GetImageSourceForFile(a.DocumentInfo.Filename),
					IsSelected = true,
					AttachmentObject = a
				}).ToList();

			foreach (var attachment in model.Attachments)
			{
				// Any property change on an item, such as toggling IsSelected, makes the OK
				// command re-query its CanExecute predicate.
				attachment.PropertyChanged += (s, o) =>
				{
					model.OkCommand.RaiseCanExecuteChanged();
				};
			}

			model.OkCommand = new DelegateCommand(a => model.DialogResult = true, o => model.Attachments.Where(a => a.IsSelected).Count() > 0);
			model.CancelCommand = new DelegateCommand(a =>
			{
				foreach (var attachment in model.Attachments)
				{
					attachment.IsSelected = false;
				}
				model.DialogResult = false;
			});

			var settings = LocalPreferences.Instance.AttachmentSelection;
			settings.ApplyTo(model);

			var window = new AttachmentSelectionWindow(model);
			settings.ApplyTo(window);
			var dialogResult = DialogHelper.ShowAsModalChild(window, settings);
			IEnumerable<ISoAttachmentItem> selectedAttachments = null;
			if (dialogResult.HasValue && dialogResult.Value)
			{
				// Where and Select are lazy, so IsSelected is read when the caller enumerates the
				// result, not here.
				selectedAttachments = model.Attachments.Where(a => a.IsSelected).Select(a => a.AttachmentObject);
				settings.GetFrom(model, window);
				LocalPreferences.Instance.Save();
			}
			// Anything but a true dialog result yields an empty array, so the caller's foreach
			// runs zero times.
			return selectedAttachments ?? new ISoAttachmentItem[0];
		}

		/// <summary>
		/// Copies seven per-file fields from the attachment's DocumentInfo onto docInfo while
		/// keeping the link ids already on it.
		/// </summary>
		bool ArchiveAttachmemtImpl(ArchiveInfo archiveInfo, DocumentInfo docInfo, ISoAttachmentItem attachment, bool outgoing)
		{
			using (Logblock.Invoke())
			{
				DocumentInfo docInfoForParts = attachment.DocumentInfo;
				docInfo.Completed = docInfoForParts.Completed;
				docInfo.Date = docInfoForParts.Date;
				docInfo.Direction = docInfoForParts.Direction;
				docInfo.Filename = docInfoForParts.Filename;
				docInfo.ForeignKey = docInfoForParts.ForeignKey;
				docInfo.Size = docInfoForParts.Size;
				docInfo.Title = docInfoForParts.Title;

				string tmpFileName = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilenameFor(docInfoForParts.Filename));
				// Example: an attachment "report.pdf" is archived with the extension ".pdf", and
				// the temp file name comes from FileUtil.GetTempFilenameFor.
				string fileExtension = Path.GetExtension(docInfoForParts.Filename);
				// The export callback saves the attachment to the temp path and returns that path;
				// the cleanup callback deletes the temp file and ignores any failure.
				return _mailLink.ArchiveDocument(docInfo, archiveInfo, attachment, (item, includeAttachment) =>
				{
					Log.Trace("Saving document to file as: " + tmpFileName);
					attachment.SaveAsFile(tmpFileName);
					return tmpFileName;
				}, item => IgnoreFailure(() => File.Delete(tmpFileName)), outgoing, fileExtension, false, "archiveattachment");
			}
		}

		/// <summary>
		/// Returns false when there is no ArchiveInfo; otherwise returns MailLink's result for the
		/// sender's address and name.
		/// </summary>
		public bool LookupSender(ISoMailItem mailItem)
		{
			using (Logblock.Invoke())
			{
				return UISafeExecute(delegate
				{
					ArchiveInfo archiveInfo = mailItem.ArchiveInfo;
					return (archiveInfo != null && _mailLink.LookupSender(archiveInfo.Address, archiveInfo.Name, true));
				});
			}
		}

		/// <summary>
		/// Downloads files into the attachment folder through MailLink and adds each one to the
		/// mail, deleting the local copy after it is added. Separate try blocks log download errors
		/// and attach errors under different messages. A failing AddAttachment stops the remaining
		/// attachments, but a failed file delete does not.
		/// </summary>
		public void AddAttachments(ISoMailItem item)
		{
			using (Logblock.Invoke())
			{
				try
				{
					string attachmentFolder = EnvironmentUtility.GetAttachmentFolder();
					IEnumerable<AttachmentInfo> attachments = MailLink.AddAttachments(attachmentFolder);
					try
					{
						foreach (AttachmentInfo attInfo in attachments)
						{
							item.AddAttachment(attInfo.FileName, attInfo.Description);

							try
							{
								File.Delete(attInfo.FileName);
							}
							catch { }
						}
					}
					catch (Exception ex)
					{
						Log.TraceError("AddAttachments: Unkonwn error trying to add attachments to email: " + ex.ToString());
					}
				}
				catch (Exception ex)
				{
					Log.TraceError("Unknown error downloading attachments from ZenreTix: " + ex.ToString());
				}
			}
		}

		public bool ArchiveRequest(ISoMailItem item)
		{
			using (Logblock.Invoke())
			{
				return UISafeExecute(delegate
				{
					ArchiveInfo archiveInfo = item.ArchiveInfo;
					return (archiveInfo != null && ArchiveRequestImpl(archiveInfo, item));
				});
			}
		}

		/// <summary>
		/// The export callback always uses the same fixed strategy name with attachments included,
		/// and it keeps the exported path so the file can be deleted after ArchiveRequest returns.
		/// </summary>
		bool ArchiveRequestImpl(ArchiveInfo archiveInfo, ISoMailItem mailItem)
		{
			using (Logblock.Invoke())
			{
				if (String.IsNullOrEmpty(mailItem.DocumentInfo.ForeignKey))
				{
					string id = mailItem.EntryID;
				}

				DocumentInfo docInfo = mailItem.DocumentInfo;

				string exportedMailPath = null;
				bool success = _mailLink.ArchiveRequest(docInfo, archiveInfo, mailItem,
					(item, includeAttachment) =>
					{
						string strategy = "Redemption direct RDO-based EML export-strategy";

						exportedMailPath = item.ExportMail(strategy, true);
						return exportedMailPath;
					},
					item => item.Delete()
				);
				if (success && _mailLink.Preferences.CloseAfterArchive)
				{
					mailItem.Close(false);
				}

				// Removes the exported file if it still exists; any failure here is swallowed and
				// does not change the returned success.
				try
				{
					if ((exportedMailPath != null) && (File.Exists(exportedMailPath)))
						File.Delete(exportedMailPath);
				}
				catch (Exception) { }

				return success;
			}
		}

		/// <summary>
		/// The task's foreign key is the document's ForeignKey, or the EntryID when that is empty.
		/// The description is the subject, an empty line, then the body. Example: subject "Hi" and
		/// body "Text" give "Hi", a blank line, "Text".
		/// </summary>
		public bool ArchiveAsTask(ISoMailItem mailItem)
		{
			using (Logblock.Invoke())
			{
				return UISafeExecute(delegate
				{
					ArchiveInfo archiveInfo = mailItem.ArchiveInfo;
					if (archiveInfo == null)
						return false;

					TaskInfo taskInfo = new TaskInfo();

					string taskForeignKey = mailItem.DocumentInfo.ForeignKey;
					if (String.IsNullOrEmpty(taskForeignKey))
						taskForeignKey = mailItem.EntryID;

					taskInfo.ForeignKey = taskForeignKey;
					taskInfo.Date = mailItem.DocumentInfo.Date;
					taskInfo.Description = mailItem.Subject + Environment.NewLine + Environment.NewLine + mailItem.Body;

					bool success = _mailLink.ArchiveTask(taskInfo, archiveInfo, mailItem, item => item.Delete());
					if (success && _mailLink.Preferences.CloseAfterArchive)
					{
						mailItem.Close(false);
					}
					return success;
				});
			}
		}

		/// <summary>
		/// MailLink fills to, cc and bcc by reference, starting from empty strings; the mail is
		/// changed only when MailLink reports success.
		/// </summary>
		public bool AddRecipients(ISoMailItem mailItem)
		{
			return UISafeExecute(delegate
			{
				string to = string.Empty, cc = string.Empty, bcc = string.Empty;
				bool success = _mailLink.AddRecipients(ref to, ref cc, ref bcc);
				if (success)
				{
					mailItem.AddRecipients(to, cc, bcc);
				}
				return success;
			});
		}

		/// <summary>
		/// Reads Outlook's ActiveWindow on a separate thread and waits at most the configured
		/// timeout. If the thread does not finish in time it is aborted, window can stay null, and
		/// the overload then returns an empty collection.
		/// </summary>
		public SoMailItemCollection GetSelectedMailItems(bool ignoreInlineReply = false, bool requireObject = false)
		{
			object window = null;

			using (Logblock.Invoke())
			{
				try
				{
					IsGettingSelectedItems = true;

					int mailWindowTimeout = LocalPreferences.Instance.MailWindowTimeout;
					// Zero or negative settings fall back to 200 ms; for example, a stored -1
					// waits 200 ms.
					mailWindowTimeout = mailWindowTimeout <= 0 ? 200 : mailWindowTimeout;

					window = null;

					var t = new Thread(() =>
					{
						try
						{
							window = _outlook.ActiveWindow();
						}
						catch (Exception) { }

					});

					t.Start();
					if (!t.Join(mailWindowTimeout))
						t.Abort();

					SoMailItemCollection items = GetSelectedMailItems(window, ignoreInlineReply, requireObject);

					// The window reference is released once the items are wrapped, and the flag is
					// cleared in finally whatever happens.
					ComSafeHelper.Release(window);
					window = null;

					return items;
				}
				finally
				{
					IsGettingSelectedItems = false;
				}
			}
		}

		/// <summary>
		/// Retries once with requireObject set when the first call returns an empty collection; a
		/// null result is returned unchanged.
		/// </summary>
		public SoMailItemCollection GetSelectedMailItemsWithRetry(object window)
		{
			SoMailItemCollection items = GetSelectedMailItems(window, false, true);
			if (items != null && items.Length == 0)
			{
				items = GetSelectedMailItems(window, false, true);
			}
			return items;
		}

		/// <summary>
		/// Dispatches on the window type. Null, the Outbox and unknown window types give an empty
		/// collection. An Inspector gives its CurrentItem. An Explorer gives its active inline
		/// reply, or else every selected item that SoMailItemProvider wraps to non-null.
		/// </summary>
		public SoMailItemCollection GetSelectedMailItems(object window, bool ignoreInlineReply = false, bool requireObject = false)
		{
			using (Logblock.Invoke("GetSelectedMailItems(Window)"))
			{
				if (window == null)
				{
					return new SoMailItemCollection();
				}
				if (window is Inspector)
				{
					using (Logblock.Invoke("GetSelectedMailItems(Inspector)"))
					{
						Inspector inspector = window as Inspector;
						if (inspector.CurrentItem == null)
						{
							return new SoMailItemCollection();
						}

						dynamic item = SoMailItemProvider.GetFor(inspector.CurrentItem, requireObject);
						return SoMailItemCollection.GetFor(item);
					}
				}
				else if (window is Explorer)
				{
					using (Logblock.Invoke("GetSelectedMailItems(Explorer)"))
					{
						Explorer explorer = window as Explorer;
						//outbox cant be archived so dont waste resources on check
						using (Logblock.Invoke("IsOutBox"))
						{
							if (IsOutbox(explorer))
							{
								return new SoMailItemCollection(); ;
							}
						}
						// An inline reply takes precedence over the selection, so in the reading
						// pane the command acts on the draft rather than on the selected mails.
						if (!ignoreInlineReply)
						{
							object activeInlineResponse = Outlook2013Helper.GetActiveInlineResponse(explorer);

							if (activeInlineResponse != null)
							{
								var mailItem = SoMailItemProvider.GetFor(activeInlineResponse, requireObject);
								return SoMailItemCollection.GetFor(mailItem);
							}

						}
						var items = new SoMailItemCollection();

						Selection selection = null;
						using (Logblock.Invoke("GetSelection"))
						{
							selection = explorer.Selection;
						}
						if ((selection != null) && (selection.Count > 0))
						{
							foreach (var item in selection)
							{
								ISoMailItem mailItem = SoMailItemProvider.GetFor(item, requireObject);
								if (mailItem != null)
								{
									items.Add(mailItem);
								}
							}
						}

						if (selection != null)
						{
							// The Selection object is released only after every item in it has
							// been wrapped.
							ComSafeHelper.Release(selection);
							selection = null;
						}

						explorer = null;

						return items;
					}
				}
			}

			return new SoMailItemCollection();
		}

		/// <summary>
		/// The action returns false to stop the loop, and Thread.Sleep(0) yields between items. If
		/// nothing is selected, an information box is shown and the method returns from inside the
		/// using, so the collection is disposed but the final collection at the end is not forced.
		/// </summary>
		public void ForEachMail(Func<ISoMailItem, bool> action, bool ignoreInlineReply = false)
		{
			using (SoMailItemCollection items = GetSelectedMailItems(ignoreInlineReply))
			{
				if (items.Length == 0)
				{
					string text = ResourceStrings.ML_NO_SELECTED_ITEMS;
					string caption = ResourceStrings.ML_PRODUCT_NAME;
					MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

					return;
				}

				foreach (var mailItem in items)
				{
					bool cont = action(mailItem);
					if (!cont)
					{
						break;
					}
					Thread.Sleep(0);
				}
			}

			GarbageHelper.ForceGC();
		}

		/// <summary>
		/// Gives null when the lookup throws or when the found item is not a MailItem.
		/// </summary>
		MailItem GetMailItemFromId(string entryId)
		{
			MailItem mailItem = null;
			try
			{
				mailItem = ComSafeHelper.For(_outlook).With(i => i.Session).Do(i => i.GetItemFromID(entryId, Type.Missing)) as MailItem;
			}
			catch { }
			return mailItem;
		}

		/// <summary>
		/// Shows a wait cursor, then runs the action, the MAPI utils cleanup and a forced
		/// collection, in that order. An exception at any step gives false and goes to Handle, and
		/// the later steps are skipped.
		/// </summary>
		static bool UISafeExecute(Func<bool> action)
		{
			bool succeeded = false;
			Cursor.Current = Cursors.WaitCursor;
			using (Logblock.Invoke())
			{
				try
				{
					succeeded = action();
					SafeItem.GetMapiUtils().Cleanup();

					GarbageHelper.ForceGC();
				}
				catch (Exception ex)
				{
					succeeded = false;
					Handle(ex);
				}
			}
			return succeeded;
		}

		/// <summary>
		/// Each action runs in its own try, so a failure in one does not stop the rest;
		/// DebuggerHidden keeps the debugger from stepping into this helper.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		static void IgnoreFailure(params Action[] actions)
		{
			foreach (var action in actions)
			{
				try
				{
					action();
				}
				catch { }
			}
		}

		/// <summary>
		/// Thread aborts are dropped silently. A message containing "Database server not found"
		/// gets a fixed connection text; any other error shows its own message, then it is logged.
		/// </summary>
		static void Handle(Exception ex)
		{
			if (ex is ThreadAbortException)
			{
				return;
			}
			string errorMessage;
			if (ex.Message.Contains("Database server not found"))
			{
				errorMessage = "Unable to connect to ZenreTix database!";
			}
			else
			{
				errorMessage = "Error occurred:" + Environment.NewLine + ex.Message;
			}
			MessageBox.Show(errorMessage, ResourceStrings.ML_PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			Log.TraceError("Error occurred: " + ex.Message);
		}

		/// <summary>
		/// Cleans the nice temp folder and its sibling with ".Streams" appended, so a path X also
		/// clears X.Streams; all errors are ignored.
		/// </summary>
		public static void CleanTempFiles()
		{
			try
			{
				var niceTempPath = DirectoryUtil.GetNiceTempPath();
				DirectoryUtil.Clean(niceTempPath);

				// Redemption creates an extra folder under "Temp" when trying to access attachments
				// Redemption security ON, folder is "AppName.Streams"
				// Redemption security OFF, folder is empty
				DirectoryUtil.Clean(niceTempPath + ".Streams");

				// TempPath.NiceTempPath() creates an extra folder under "Temp" for the stream call
				DirectoryUtil.GetNiceTempPath();
			}
			catch
			{
				// ignore errors
			}
		}

		/// <summary>
		/// True only when the service reports ready and at least one item is given; any exception
		/// gives false.
		/// </summary>
		public bool GetCanArchiveInZenreTix(SoMailItemCollection mailItems)
		{
			bool canArchiveInZenreTix = false;
			try
			{
				if (_mailLink.Service.IsReady())
				{
					canArchiveInZenreTix = (mailItems.Length > 0);
					mailItems = null;
				}
			}
			catch { }
			return canArchiveInZenreTix;
		}

		/// <summary>
		/// Needs both HasCS on the client and a non-empty collection; any exception gives false.
		/// </summary>
		public bool GetCanArchiveInCS(SoMailItemCollection mailItems)
		{
			bool canArchiveInCS = false;
			try
			{
				canArchiveInCS = _mailLink.HasCS && mailItems.Length > 0;
			}
			catch { }
			return canArchiveInCS;
		}

		/// <summary>
		/// Stops at the first item with attachments. Items without attachments yield the thread
		/// with Sleep(0), and the loop runs inside GarbageHelper.LockGC.
		/// </summary>
		public bool GetCanArchiveAttachments(SoMailItemCollection mailItems)
		{
			bool canArchiveAttachments = false;
			try
			{
				using (GarbageHelper.LockGC())
				{
					foreach (var mailItem in mailItems)
					{
						if (mailItem != null && mailItem.HasAttachments)
						{
							canArchiveAttachments = true;
							break;
						}
						else
						{
							Thread.Sleep(0);
						}
					}
				}
			}
			catch { }
			return canArchiveAttachments;
		}

		/// <summary>
		/// Sender lookup is offered only for exactly one item and only while the service is ready.
		/// </summary>
		public bool GetCanLookupSender(SoMailItemCollection mailItems)
		{
			bool canLookupSender = false;
			try
			{
				if (_mailLink.Service.IsReady())
				{
					canLookupSender = mailItems.Length == 1;
				}
			}
			catch { }
			return canLookupSender;
		}

		public DocumentTemplateInfo[] GetEmailTemplates()
		{
			// Asks MailLink only for document templates with the ".somail" extension.
			return _mailLink.GetDocumentTemplates(new string[] { ".somail" });
		}

		public Match[] GetSoMailEmailTemplates()
		{
			return _mailLink.GetEmailTemplates();
		}

		/// <summary>
		/// The delegate always returns true, so UISafeExecute's result only reflects exceptions;
		/// the mail is created only when MailLink returns true.
		/// </summary>
		public void CreateEmailFromTemplate(int templateId, string templateName = "")
		{
			UISafeExecute(delegate
			{
				DocumentInfo docInfo;
				if (_mailLink.CreateEmailFromTemplate(templateId, templateName, out docInfo))
				{
					CreateEmailObject(docInfo);
				}
				return true;
			});
		}

		/// <summary>
		/// Runs outside UISafeExecute, so exceptions reach the caller and no cleanup or collection
		/// follows.
		/// </summary>
		public void CreateEmailFromTemplateWithoutDialog(int templateId)
		{
			Cursor.Current = Cursors.WaitCursor;
			DocumentInfo docInfo;
			if (_mailLink.CreateEmailFromTemplateWithoutDialog(out docInfo, templateId))
			{
				CreateEmailObject(docInfo);
			}
		}

		/// <summary>
		/// Creates and saves an empty Outlook mail, imports the template's EML stream into it
		/// through SafeItem, and copies the HTML body (or the plain body when HTML is empty) back.
		/// It saves again, then releases both wrappers and reopens the mail by its EntryID. The
		/// link ids go into a SoProp user property on the reopened item, which is then displayed.
		/// </summary>
		private void CreateEmailObject(DocumentInfo docInfo)
		{
			MailItem item = (MailItem)_outlook.CreateItem(OlItemType.olMailItem);
			// Saving first gives the new mail a store entry for SafeItem and Import to work on.
			item.Save();

			// This is used so that images inside the HTML email are shown.
			var savedItem = SafeItem.GetFor(item);

			// On win7 x64 it is not normal to get a path to the users roaming apd which does not
			// work in combination with Import method - it needs the file exactly at this location
			string newTempPath = Path.Combine(DirectoryUtil.GetNiceTempPath(), FileUtil.GetTempFilename() + ".somail");

			using (FileStream tempFile = new FileStream(newTempPath, FileMode.Create))
			{
				CopyStream(docInfo.BinaryStream.GetStream(), tempFile);
			}

			// Importing the .somail-file into Outlook using Redemption (the .somail- is actually EML and has mime information
			// which outlooks "load" does not handle)
			savedItem.Import(newTempPath, 1024);

			File.Delete(newTempPath);

			// Make sure the formatting of the body is kept after saving mail item.
			if (!String.IsNullOrEmpty(savedItem.HTMLBody))
			{
				item.HTMLBody = savedItem.HTMLBody;
			}
			else
			{
				item.Body = savedItem.Body;
			}

			item.Save();

			// The EntryID is read after the second save, so the reopened item is this same mail.
			string entryId = item.EntryID;

			ComSafeHelper.Release(item); // Not referenced object
			ComSafeHelper.Release(savedItem); // Not referenced object
			item = null;
			savedItem = null;

			// In reality we have to do this because *both* item and savedItem references the item.
			GarbageHelper.ForceGC();

			// Get actual mail-item to allow us to assign user-properties (and to display it).
			item = GetMailItemFromId(entryId);
			savedItem = SafeItem.GetFor(item);

			if (docInfo != null)
			{
				string soProps = string.Empty;
				// Values are joined as key=value pairs separated by semicolons in a fixed order;
				// for example, ContactId 12 and PersonId 0 start the string "SoCont=12;SoPers=0".
				soProps = "SoCont=" + docInfo.ContactId.ToString();
				soProps += ";SoPers=" + docInfo.PersonId.ToString();
				soProps += ";SoProj=" + docInfo.ProjectId.ToString();
				soProps += ";SoSale=" + docInfo.SaleId.ToString();
				soProps += ";SoDate=" + docInfo.Date.ToString();
				soProps += ";SoTemp=" + docInfo.TemplateId.ToString();
				soProps += ";SoSubj=" + docInfo.Title;
				soProps += ";SoKeyw=" + docInfo.Description;
				soProps += ";SoOurR=" + docInfo.OurRef;
				soProps += ";SoYour=" + docInfo.YourRef;

				// Setting the SoProps user-property to make it stay after closing the email and reopening
				// it (so the contact-, project- and sales user-properties stays intact).

				UserPropertyHelper.SetFor(savedItem, "SoProp", soProps); // This automasticly commits the property aswell.
				UserPropertyHelper.SetFor(savedItem, "DeleteWhenClosed", "true"); // Delete mail if user closes it
			}

			// Just show it to enforce save ...
			item.Display(null);

			ComSafeHelper.Release(item); // Not referenced object
			ComSafeHelper.Release(savedItem); // Not referenced object

			item = null;
			savedItem = null;

			// In reality we have to do this because *both* item and savedItem references the item.
			GarbageHelper.ForceGC();
		}

		// Copies one stream to another
		private static void CopyStream(Stream input, Stream output)
		{
			// Reads into a 32 KB buffer until Read returns 0 and writes only the bytes read; for
			// example, a 70,000-byte stream is copied as 32,768, 32,768 and 4,464 bytes.
			byte[] buffer = new byte[32768];
			int read;
			while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
			{
				output.Write(buffer, 0, read);
			}
		}

	}
}
