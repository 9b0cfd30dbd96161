/*
 * Links a shell command to a required non-empty alias and an optional path, each checked when
 * assigned. Equality compares alias and command, or the alias alone against a string, so a plain
 * alias string can be compared directly with a mapping.
 */
using System;

namespace Zalvitec.Unix.Shell
{
	public class DependencyMapping : IEquatable<DependencyMapping>, IEquatable<string>
	{
		private string alias;
		private string path;
		private ShellCommand command;

		public DependencyMapping(ShellCommand command, string alias)
		{
			Alias = alias;
			Command = command;
		}

		public string Alias
		{
			get { return alias; }
			private set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentException("Cannot be null or empty", "Alias");
				}
				alias = value;
			}
		}

		public string Path
		{
			// Reads as empty until set; once set it cannot be cleared, because null or empty
			// values are rejected.
			get { return path == null ? string.Empty : path; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentException("Cannot be null or empty", "Path");
				}
				path = value;
			}
		}

		public ShellCommand Command
		{
			get { return command; }
			private set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Command");
				}
				command = value;
			}
		}

		#region IEquatable<DependencyMapping> Members

		public bool Equals(DependencyMapping other)
		{
			// Path is ignored, so mappings that differ only in path count as equal.
			return other != null && Alias.Equals(other.Alias) && Command.Equals(other.Command);
		}

		#endregion

		#region IEquatable<string> Members

		public bool Equals(string other)
		{
			return Alias.Equals(other);
		}

		#endregion

		public override string ToString()
		{
			return string.Format("{0}(Command = {1}, Alias = {2}, Path = {3})", GetType().Name, Command, Alias, Path);
		}
	}
}
