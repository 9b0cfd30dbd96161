/*
 * Class attribute naming a dependency by alias, with an optional path and a primary flag; several
 * may be applied to one class and are inherited by subclasses.
 */
using System;

namespace Zalvitec.Unix.Shell {
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public abstract class DependencyAttribute : Attribute, IEquatable<DependencyAttribute> {
		private string path;
		private string alias;
		private bool isPrimary;

		protected DependencyAttribute(string alias) {
			this.Alias = alias;
		}

		public virtual string Alias {
			get { return alias; }
			set {
				if (string.IsNullOrEmpty(value)) {
					throw new ArgumentException("Cannot be null or empty", "Alias");
				}
				alias = value;
			}
		}

		/// <summary>
		/// Stays null until assigned, since no constructor sets it.
		/// </summary>
		public string Path {
			get { return path; }
			set {
				if (string.IsNullOrEmpty(value)) {
					throw new ArgumentException("Cannot be null or empty", "Path");
				}
				path = value;
			}
		}

		public bool IsPrimary {
			get { return isPrimary; }
			set { isPrimary = value; }
		}

		/// <summary>
		/// Equality uses only Alias, compared case-sensitively; Path and IsPrimary are ignored.
		/// </summary>
		public bool Equals(DependencyAttribute other) {
			return other != null && Alias.Equals(other.Alias);
		}
	}
}
