namespace ZenreTix.MailLink.Client
{
    /// <summary>
    /// A class that encapsulates the necessary functions to create zenretix:// URLs.
    /// These URLs are used to activate ZenreTix -- ie run client commands -- from an
    /// application.
    /// </summary>
    public static class SoProtocol
    {
        /// <summary>
        /// Create and format a ZenreTix URL.
        /// </summary>
        /// <param name="target">the "target"</param>
        /// <param name="serverSupportsPersonize">True if the SOS supports Personize links, false otherwise.
        /// Personize links allow navigation to a different contact tab than "Main" after activation.</param>
        /// <param name="siteUrl">Optional siteUrl. This allows the caller to jump to a specific ZenreTix installation.</param>
        /// <returns>a string representing the URL</returns>
        public static string GetFor(SoProtocolTarget target, bool serverSupportsPersonize, string siteUrl = null)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

			string urlForPersonize;
			if (!serverSupportsPersonize)
				urlForPersonize = GetForNoPersonize(target);
			else
				urlForPersonize = GetForPersonize(target);

			return AppendSiteUrl(urlForPersonize, siteUrl);
        }

		private static string GetForNoPersonize(SoProtocolTarget target)
		{
			// We send a URL of form "zenretix://..."
			//  "zenretix://contact.main.activityarchive.refresh?contact_id=14519&person_id=10002";

			if (target.DocumentId == 0 && target.AppointmentId == 0)
			{
				return string.Format("zenretix://contact.main.personarchive.activate?contact_id={0}&person_id={1}", target.CompanyId, target.PersonId);
			}

			// if we are refering to a document (either, one of our documents, or one archived on the zenretix side ...
			if (target.DocumentId != 0)
			{
				return string.Format("zenretix://contact.activityarchive.refresh?contact_id={0}&document_id={1}", target.CompanyId, target.DocumentId);
			}
			else
			{
				// survived the above, so we must have a appointment id
				return string.Format("zenretix://contact.activityarchive.refresh?contact_id={0}&appointment_id={1}", target.CompanyId, target.AppointmentId);
			}
		}

		private static string GetForPersonize(SoProtocolTarget target)
		{
			// We send a URL of form "zenretix://..."
			//  "zenretix://contact.main.activityarchive.activate?contact_id=14519";
			//  "zenretix://contact.main.activityarchive.activate?contact_id=14519&person_id=10002";

			if (target.DocumentId == 0 && target.AppointmentId == 0)
			{
				if (target.PersonId == 0)
				{
					return string.Format("zenretix://contact.main.activityarchive.activate?contact_id={0}", target.CompanyId);
				}
				else
				{
					// if a person id is specified, we jump immediately to the person card
					return string.Format("zenretix://person.main.activityarchive.activate?person_id={0}", target.PersonId);
				}

			}

			string id = null;
			if (target.PersonId == 0)
			{
				id = string.Format("zenretix://contact.main.activityarchive.refresh?contact_id={0}", target.CompanyId);
			}
			else
			{
				id = string.Format("zenretix://person.main.activityarchive.refresh?person_id={0}", target.PersonId);
			}

			// if we are refering to a document (either, one of our documents, or one archived on the zenretix side ...
			if (target.DocumentId != 0)
			{
				return id + string.Format("&document_id={0}", target.DocumentId);
			}

			// HACK: We currently mix appointments and diaries. Either business case or naming is wrong. Most likely it's naming as we are talking about diaries.
			// survived the above, so we must have a appointment id
			return id + string.Format("&appointment_id={0}", target.AppointmentId);
		}

		/// <summary>
		/// Append the optional site_url parameter.
		/// </summary>
		/// <param name="soprotocol">the non-encoded ZenreTix protocol URI</param>
		/// <param name="siteUrl">the site_url parameter</param>
		/// <remarks>The URL is appended as it is; Outlook acts
		/// weird if the protocol is encoded.</remarks>
		private static string AppendSiteUrl(string soprotocol, string siteUrl)
		{
			if (string.IsNullOrWhiteSpace(siteUrl))
			{
				return soprotocol;
			}

			return soprotocol + "&site_url=" + siteUrl;
		}
    }
}
