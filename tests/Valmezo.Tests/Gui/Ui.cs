using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dravelin.SharedGui.Forms;
using Timer = System.Windows.Forms.Timer;

namespace Valmezo.Tests.Gui
{
	/// <summary>
	/// Plays a user on the forms of the test: the steps run in turn on the UI thread's message loop (which the
	/// modal dialogs keep running), each tried again at the next tick until it is done.
	/// </summary>
	internal static class Ui
	{
		/// <summary>
		/// Counts the finished steps of the latest Play; it is reported when Run times out.
		/// </summary>
		private static int done;
		private static bool started;

		private static readonly BlockingCollection<Action> bodies = new BlockingCollection<Action>();

		/// <summary>
		/// Runs the body on the tests' one UI thread, as a program's UI thread, and hands on its failure. Mono's
		/// Windows Forms marshals to the first thread that used it, so every test's forms live on that thread.
		/// </summary>
		public static void Run(Action body)
		{
			if (!started)
			{
				started = true;
				// The bodies run one after another on this single thread for the life of the
				// process. IsBackground keeps the thread from holding the process open.
				Thread thread = new Thread(() => { foreach (Action b in bodies.GetConsumingEnumerable()) b(); });
				thread.SetApartmentState(ApartmentState.STA);
				thread.IsBackground = true;
				thread.Start();
			}
			Exception error = null;
			ManualResetEventSlim ended = new ManualResetEventSlim();
			// The finally block always sets the event, so a body that throws does not leave Wait
			// blocked. The error is passed back to the test's thread.
			bodies.Add(() => { try { body(); } catch (Exception e) { error = e; } finally { ended.Set(); } });
			// A dialog that no step closes fails the test after 120 seconds instead of hanging.
			if (!ended.Wait(TimeSpan.FromSeconds(120)))
				throw new TimeoutException("The forms did not end; steps done: " + done);
			if (error != null)
				throw new Exception(error.Message, error);
		}

		/// <summary>Starts the steps; a step returns false while what it waits for is not there yet.</summary>
		public static void Play(params Func<bool>[] steps)
		{
			// Play must be called on the UI thread. The Forms timer ticks there, and keeps ticking
			// inside modal loops.
			Queue<Func<bool>> queue = new Queue<Func<bool>>(steps);
			done = 0;
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				// Only the head step is tried on each tick. A step that returns false stays at the
				// head and is tried again 100 ms later.
				if (queue.Count > 0 && queue.Peek()())
				{
					queue.Dequeue();
					done++;
				}
				if (queue.Count == 0)
					timer.Stop();
			};
			timer.Start();
		}

		/// <summary>The open form of the type named, the last one opened.</summary>
		public static Form Find(string typeName)
		{
			// Visible leaves out forms that are closed but still listed. Of several matches, the
			// last opened is taken.
			return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == typeName && f.Visible);
		}

		public static T Child<T>(Control parent, string name) where T : Control
		{
			// Single throws when no control, or more than one control, has the name.
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>The message of a message box, or null while there is none.</summary>
		public static string Text(Form form)
		{
			return form == null ? null : string.Join(" ", form.Controls.Find("labelMessage", true).Select(c => c.Text));
		}

		/// <summary>Clicks the button of the form that gives the dialog result.</summary>
		public static bool Press(Form form, DialogResult result)
		{
			if (form == null)
				return false;
			// Only the form's direct children are searched, and exactly one button there must give
			// the result.
			return Click(form.Controls.OfType<InvButton>().Single(b => b.DialogResult == result));
		}

		/// <summary>Clicks the button once the step has ended, so that a dialog that the click opens leaves the steps running.</summary>
		public static bool Click(Button button)
		{
			if (!button.Enabled)
				return false;
			// If the click ran here, a dialog it opens would run its loop inside this tick, before
			// the step is dequeued. The same step would then be tried again.
			button.BeginInvoke((Action)button.PerformClick);
			return true;
		}
	}
}
