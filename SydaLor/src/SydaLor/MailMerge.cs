/*
 * Reads an integer from child elements named selectionId. A null node, no match or unparsable text
 * leaves 0, and the last match wins.
 */
using System.Xml;

namespace SydaLor
{
	public class MailMerge
	{
		public MailMerge(XmlNode node)
		{
			if (node != null)
			{
				foreach (XmlNode childNode in node.ChildNodes)
				{
					if (childNode.Name == "selectionId")
                        int.TryParse(childNode.InnerText, out _selectionId);
				}
			}
		}

        private int _selectionId;

		public int SelectionId
		{
			get { return _selectionId; }
			set { _selectionId = value; }
		}			
	}
}
