// The start: does the host's part only. It reads commands from standard input and prints what the view shows.
namespace Welririx.Billing.Example
{
	using System;
	using System.Linq;
	using Welririx.UI.Web;

	public static class Program
	{
		/// <summary>
		/// Printed once at start-up and again for any unknown command.
		/// </summary>
		private const string Help = "commands: open <Applet> [args] | show | set <control> <value> | click <control> [arg] | select <grid> <key...> | "
			+ "delete <grid> <key> | sort <grid> <column> [desc] | answer <Yes|No|OK> | close | quit";

		public static int Main()
		{
			AppletHost host = new AppletHost();
			Console.WriteLine(Help);
			string line;
			// ReadLine returns null at the end of input, which ends the loop with exit code 0, the
			// same as quit.
			while ((line = Console.ReadLine()) != null)
			{
				// The line is split only once, so rest keeps its inner spaces. For example, "set
				// txtDesc March run" gives the value "March run", because set takes rest after the
				// control name.
				string[] words = line.Trim().Split(new[] { ' ' }, 2);
				string command = words[0].ToLowerInvariant();
				string rest = words.Length > 1 ? words[1].Trim() : "";
				string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				switch (command)
				{
					// Blank lines and lines whose first word is "#" are skipped without echoing or
					// showing the view.
					case "": case "#": continue;
					case "quit": return 0;
					case "show": break;
					// The words after the applet name are passed to Open as object arguments.
					case "open": host.Open(args[0], args.Skip(1).Cast<object>().ToArray()); break;
					case "set": host.Set(args[0], rest.Substring(args[0].Length).Trim()); break;
					case "click": host.Click(args[0], args.Length > 1 ? args[1] : null); break;
					case "select": host.Select(args[0], args.Skip(1).ToArray()); break;
					case "delete": host.Delete(args[0], args[1]); break;
					case "sort": host.Sort(args[0], args[1], args.Length > 2 && args[2] == "desc"); break;
					case "answer": host.Answer(rest); break;
					case "close": host.Close(); break;
					// An unknown command prints the help and skips the echo and the view.
					default: Console.WriteLine(Help); continue;
				}
				// Each handled command, show included, is echoed and followed by the view's
				// current output.
				Console.WriteLine("> " + line.Trim());
				Console.Write(host.Show());
			}
			return 0;
		}
	}
}
