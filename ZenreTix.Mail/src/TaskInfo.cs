/*
 * Carries the fields of one task record between the add-in and COM clients. Each property reads
 * and writes its own private field, with no validation and no shared state. COM code creates it by
 * its ProgId and sees its members only through ITaskInfo, because no class interface is generated.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using ZenreTix.Util;

namespace ZenreTix.Mail {
	/// <summary>
	/// COM clients register and create the class by this ProgId and Guid, so changing either breaks
	/// existing registrations.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("ZenreTix.TaskInfo")]
	[Guid("C4AB0289-FECB-4900-8E1C-55BD42F53956")]
	public class TaskInfo : ITaskInfo {

		#region Private Variables

		private int _identity;
		private int _contactId;
		private int _personId;
		private int _projectId;
		private string _description;
		private DateTime _date;
		private int _duration;
		private int _alarm;
		private string _type;
		private bool _private;
		private bool _completed;
		private string _foreignKey;
		private int _associateId;
		private string _associateName;
		private DateTime _registeredDate;
		#endregion

		#region Constructors

		/// <summary>
		/// COM activation needs a public parameterless constructor. All fields then keep their
		/// defaults: zero, false, null and DateTime.MinValue.
		/// </summary>
		public TaskInfo() { }

		/// <summary>
		/// Sets every field except Identity, AssociateId, AssociateName and RegisteredDate, which
		/// stay at zero, null and DateTime.MinValue until they are assigned.
		/// </summary>
		public TaskInfo(int contactId, int personId, int projectId, string description, DateTime date, int duration, int alarm, string type, bool priv, bool completed, string foreignKey) {
			_contactId = contactId;
			_personId = personId;
			_projectId = projectId;
			_description = description;
			_date = date;
			_duration = duration;
			_alarm = alarm;
			_type = type;
			_private = priv;
			_completed = completed;
			_foreignKey = foreignKey;
		}
		#endregion

		#region Members

		/// <summary>
		/// Both constructors leave this at zero; only this setter gives it a value.
		/// </summary>
		public int Identity {
			get { return _identity; }
			set { _identity = value; }
		}

		public int ContactId {
			get { return _contactId; }
			set { _contactId = value; }
		}

		public int PersonId {
			get { return _personId; }
			set { _personId = value; }
		}

		public int ProjectId {
			get { return _projectId; }
			set { _projectId = value; }
		}

		public string Description {
			get { return _description; }
			set { _description = value; }
		}

		public DateTime Date {
			get { return _date; }
			set { _date = value; }
		}

		public int Duration {
			get { return _duration; }
			set { _duration = value; }
		}

		public int Alarm {
			get { return _alarm; }
			set { _alarm = value; }
		}

		public string Type {
			get { return _type; }
			set { _type = value; }
		}

		public bool Completed {
			get { return _completed; }
			set { _completed = value; }
		}

		public bool Private {
			get { return _private; }
			set { _private = value; }
		}

		public string ForeignKey {
			get { return _foreignKey; }
			set { _foreignKey = value; }
		}

		public int AssociateId {
			get { return _associateId; }
			set { _associateId = value; }
		}

		public string AssociateName {
			get { return _associateName; }
			set { _associateName = value; }
		}

		public DateTime RegisteredDate {
			get { return _registeredDate; }
			set { _registeredDate = value; }
		}

		#endregion
	}
}
