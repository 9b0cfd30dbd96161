/*
 * Base for login credentials: a user name, a password, a port and a priority, with the protocol
 * supplied by subclasses. Setters validate input, and equality looks at type, port and user.
 * Ordering groups credentials by type and then sorts by ascending priority. Custom serialization
 * writes the four fields under their field names.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvitec.Vmware {
	[Serializable]
	public abstract class Credentials : IComparable, IComparable<Credentials>, IEquatable<Credentials>, ICloneable, ISerializable {
		#region Data Members

		private int _Port;
		private string _User;
		private string _Password;
		private int _Priority;

		#endregion

		#region Public Methods & Properties

		protected Credentials(SerializationInfo info, StreamingContext context) {
			// Reads the fields directly, bypassing setter validation; the keys must match those
			// written by GetObjectData.
			_User = info.GetString("_User");
			_Password = info.GetString("_Password");
			_Port = info.GetInt32("_Port");
			_Priority = info.GetInt32("_Priority");
		}

		protected Credentials(string user, string password, int priority, int port)
			: this(user, password, priority) {
			this.Port = port;
		}

		/// <summary>
		/// Port is not set here, so credentials built this way have port 0 unless a subclass passes
		/// one.
		/// </summary>
		protected Credentials(string user, string password, int priority) {
			this.User = user;
			this.Password = password;
			this.Priority = priority;
		}

		public abstract string Protocol {
			get;
		}

		public int Priority {
			get { return _Priority; }
			set {
				if (value < 0) {
					throw new ArgumentOutOfRangeException("Priority", "Must be greater or equal to 0");
				}
				_Priority = value;
			}
		}

		public string Password {
			get { return _Password; }
			set {
				if (value == null) {
					throw new ArgumentNullException("Password");
				}
				if (value.Trim().Length == 0) {
					throw new ArgumentException("Cannot be a blank string", "Password");
				}
				_Password = value;
			}
		}

		public string User {
			get { return _User; }
			set {
				if (value == null) {
					throw new ArgumentNullException("User");
				}
				if (value.Trim().Length == 0) {
					throw new ArgumentException("Cannot be a blank string", "User");
				}
				_User = value;
			}
		}

		public string Scheme {
			get { return Protocol; }
		}

		public int Port {
			get { return _Port; }
			set {
				if (value < 0) {
					throw new ArgumentOutOfRangeException("Port", "Must be greater or equal to 0");
				}
				_Port = value;
			}
		}

		#endregion

		#region IEquatable<Credentials> Members

		public virtual bool Equals(Credentials other) {
			// Password and priority are ignored, so two entries that differ only in those are
			// equal.
			return other != null && GetType() == other.GetType() && other._Port == _Port && other._User == _User;
		}

		#endregion

		#region Implementation of IComparable & IComparable<Credentials>

		public int CompareTo(object obj) {
			if (!(obj is Credentials)) {
				// A null argument also fails the type test and throws here.
				throw new ArgumentOutOfRangeException("obj", string.Format("Must be of type {0}", GetType()));
			}
			return CompareTo(obj as Credentials);
		}

		public virtual int CompareTo(Credentials other) {
			// A null is ordered after any credentials. Types are compared by their GUID, so all
			// credentials of one type sort together. Within one type a lower priority sorts first,
			// for example 1 before 3.
			if (other == null) { return -1; }
			Guid type = GetType().GUID;
			Guid otherType = other.GetType().GUID;
			if (type == otherType) {
				return _Priority.CompareTo(other._Priority);
			}
			return type.CompareTo(otherType);
		}

		#endregion

		#region Implementation of ICloneable

		public abstract object Clone();

		#endregion

        #region Implementation of ISerializable

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("_User", _User);
			info.AddValue("_Password", _Password);
			info.AddValue("_Port", _Port);
			info.AddValue("_Priority", _Priority);
		}

		#endregion
	}
}
