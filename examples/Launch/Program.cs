// examples/Launch: the host's part and no more. Starts Zaldevex on the stand-in for the Android platform
// (StandIn.Host), prints the screen, then reads one command a line from standard input and prints the
// screen after each:
//   tap ID | tap "TEXT"    type ID TEXT    select ID N    menu ID (menu home = Up)
//   back    drag ID I J    wait SECONDS    quit
using Android.Support.V7.Widget;
using Android.Views;
using StandIn;

Host.Start(typeof(Zaldevex.ZaldevexApp).Assembly);
Console.Write(Host.Describe());

string line;
while ((line = Console.ReadLine()) != null)
{
	line = line.Trim();
	if (line.Length == 0)
		continue;
	int space = line.IndexOf(' ');
	string command = space < 0 ? line : line.Substring(0, space);
	string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
	string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (command == "quit")
		break;
	try
	{
		switch (command)
		{
			case "tap":
				Host.Tap(rest.StartsWith('"') ? Host.FindByText(Unquote(rest)) ?? throw new ArgumentException("no text " + rest + " is shown") : View(rest));
				break;
			case "type":
				Host.Type(View(words[0]), Unquote(rest.Substring(words[0].Length).Trim()));
				break;
			case "select":
				Host.Select(View(words[0]), int.Parse(words[1]));
				break;
			case "menu":
				Host.SelectMenuItem(rest == "home" ? Android.Resource.Id.Home : IdOf(rest));
				break;
			case "back":
				Host.Back();
				break;
			case "drag":
				if (!Host.Drag(View(words[0]) as RecyclerView ?? throw new ArgumentException(words[0] + " is not a RecyclerView"), int.Parse(words[1]), int.Parse(words[2])))
					Console.WriteLine("(the list does not let that row be dragged)");
				break;
			case "wait":
				Host.RunFor(TimeSpan.FromSeconds(double.Parse(words[0], System.Globalization.CultureInfo.InvariantCulture)));
				break;
			default:
				throw new ArgumentException("unknown command " + command);
		}
	}
	catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException || ex is FormatException || ex is IndexOutOfRangeException)
	{
		Console.WriteLine("error: " + ex.Message);
		continue;
	}
	catch (Exception ex)
	{
		Console.WriteLine("error: the app failed: " + ex.GetType().Name + ": " + ex.Message);
	}
	Console.Write(Host.Describe());
}

// An id name as the designer has it, with or without its leading underscore.
static int IdOf(string name)
{
	try
	{
		return Host.Id(name);
	}
	catch (ArgumentException) when (!name.StartsWith('_'))
	{
		return Host.Id("_" + name);
	}
}

static View View(string idName)
{
	string name = Host.IdName(IdOf(idName));
	return Host.FindView(name) ?? throw new ArgumentException("no shown view " + name);
}

static string Unquote(string text)
{
	return text.Length >= 2 && text.StartsWith('"') && text.EndsWith('"') ? text.Substring(1, text.Length - 2) : text;
}
