/*
 * SSH credentials that default to port 22 and may carry a root password. Their ordering puts the
 * user named root first, then entries that have a root password, and only then compares priority.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvitec.Vmware {
    [Serializable]
	public class SshCredentials : Credentials, IComparable<SshCredentials> {
		#region Data Members

		/// <summary>
		/// Not validated: null or empty means no root password, as HasRootPassword reports.
		/// </summary>
		private string _RootPassword;

		#endregion

		#region Public Methods & Properties

		protected SshCredentials(SerializationInfo info, StreamingContext context)
			: base (info, context) {
			_RootPassword = info.GetString("_RootPassword");
		}

		public SshCredentials(string user, string password, int priority, int port)
			: base(user, password, priority, port) {}

		public SshCredentials(string user, string password, int priority)
			: base(user, password, priority, 22) {}

		public SshCredentials(string user, string password, string rootPassword, int priority, int port) : base(user, password, priority, port) {
			RootPassword = rootPassword;
		}

		public SshCredentials(string user, string password, string rootPassword, int priority) : this(user, password, rootPassword, priority, 22) {
		}

		public override string Protocol {
			get { return "ssh"; }
		}

		public string RootPassword {
			get { return _RootPassword; }
			set { _RootPassword = value; }
		}

		public bool HasRootPassword {
			get { return !((string.IsNullOrEmpty(_RootPassword))); }
		}

		#endregion

		#region ICloneable Members

		public override object Clone() {
			// Goes through the constructors, so the clone is validated again like a new instance.
			return new SshCredentials(User, Password, RootPassword, Priority, Port);
		}

		#endregion

		#region ISerializable Members

		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			// The extra key is read back by the protected deserialization constructor.
			info.AddValue("_RootPassword", _RootPassword);
		}

		#endregion

		#region Implementation of IComparable<SshCredentials>
		public override int CompareTo(Credentials other) {
			// Another SshCredentials uses the SSH-specific order; any other type falls back to the
			// base order by type GUID.
			if (other is SshCredentials) {
				return CompareTo(other as SshCredentials);
			}
			return base.CompareTo(other);
		}

		public int CompareTo(SshCredentials other) {
			// Example: root with priority 5 sorts before admin with priority 1. Between two
			// non-root users, the one with a root password comes first regardless of priority.
			bool thisIsRootUser = (User == "root");
			bool otherIsRootUser = (other.User == "root");
			if (thisIsRootUser && !otherIsRootUser) return -1;
			if (otherIsRootUser && !thisIsRootUser) return 1;

			bool thisHasRootPassword = HasRootPassword;
			bool otherHasRootPassword = other.HasRootPassword;
			if (thisHasRootPassword && !otherHasRootPassword) return -1;
			if (otherHasRootPassword && !thisHasRootPassword) return 1;

			return Priority.CompareTo(other.Priority);
		}

		#endregion
	}
}
