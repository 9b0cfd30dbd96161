/*
 * Joins two shell commands with |, marking the left one as writing standard output and the right
 * one as reading standard input. Prompts, expected patterns and stdout are delegated to the right
 * command, and stdin to the left. A context set on the pipe is pushed down to both commands.
 */
namespace Zalvitec.Unix.Shell
{
    public class Pipe : ShellCommand
    {
        private ShellCommand left;
        private ShellCommand right;

        public Pipe(ShellCommand left, ShellCommand right)
        {
            this.left = left;
            this.right = right;
            
            this.left.StdOut = true;
            this.right.StdIn = true;
            
            // Rebuilds the pipe's component list as the left command's components followed by the
            // right command's.
            ClearComponents();
            AddComponents(this.left.Components);
            AddComponents(this.right.Components);
        }

        public override string Respond(string challenge)
        {
            return right.Respond(challenge);
        }

        public override string ExpectPattern()
        {
            return right.ExpectPattern();
        }

        public override bool StdOut
        {
            get
            {
                return right.StdOut;
            }
            set
            {
                right.StdOut = value;
            }
        }

        public override bool StdIn
        {
            get
            {
                return left.StdIn;
            }
            set
            {
                left.StdIn = value;
            }
        }

        public override ShellCommandContext Context
        {
            get
            {
                return base.Context;
            }
            set
            {
                base.Context = value;
                left.Context = value;
                right.Context = value;
            }
        }

        public override object Parse(string output)
        {
            // Both commands see the same output text, but only the right command's parse result is
            // returned.
            left.Parse(output);
            return right.Parse(output);
        }

        public override string Build(DependencyMappings mappings)
        {
            return string.Format(
                "{0} | {1}",
                left.Build(mappings),
                right.Build(mappings)
            );
        }
    }
}
