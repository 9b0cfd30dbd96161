/*
 * Combines two shell commands into one shell line whose output can be split back per command.
 * Build joins the two commands with an echoed random marker. Parse cuts the output at that marker
 * and parses each half on its own, storing either the result or the exception per command in an
 * OutputMap. A Context set here is pushed to both sides.
 */
using System;

namespace Zalvitec.Unix.Shell
{
	public class Chain : ShellCommand
	{
		private ShellCommand left;
		private ShellCommand right;
		private string separator;

		public Chain(ShellCommand left, ShellCommand right)
		{
			this.left = left;
			this.right = right;
			// A fresh 32-hex-digit GUID for each chain, so the marker is unlikely to appear in
			// real output.
			separator = Guid.NewGuid().ToString("N");
			base.ClearComponents();
			base.AddComponents(this.left.Components);
			base.AddComponents(this.right.Components);
		}

		public override string Respond(string challenge)
		{
			return null;
		}

		public override string ExpectPattern()
		{
			return null;
		}

		public override bool StdOut
		{
			get { return false; }
			set
			{
				// nop
			}
		}

		public override bool StdIn
		{
			get { return false; }
			set
			{
				// nop
			}
		}

		public override ShellCommandContext Context
		{
			get { return base.Context; }
			set
			{
				base.Context = value;
				left.Context = value;
				right.Context = value;
			}
		}

		public override object Parse(string output)
		{
			var position = output.IndexOf(separator);
			var map = new OutputMap();
			try
			{
				map[left] = left.Parse(output.Substring(0, position));
			}
			catch (Exception e)
			{
				// Thread aborts are rethrown; other parse failures are stored so that the right
				// side is still parsed.
				ThreadAbortHelper.ThrowIfThreadAbortException(e);
				map[left] = e;
			}
			try
			{
				map[right] = right.Parse(output.Substring(position + separator.Length));
			}
			catch (Exception e)
			{
				ThreadAbortHelper.ThrowIfThreadAbortException(e);
				map[right] = e;
			}
			return map;
		}

		public override string Build(DependencyMappings mappings)
		{
			return string.Format("{0}; echo {1}; {2}", left.Build(mappings), separator, right.Build(mappings));
		}
	}
}
