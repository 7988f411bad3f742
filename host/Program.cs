// The console start: boots the engine stand-in, loads TG_InitScene and runs frames, driven by commands on standard input.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "savedata";
            string assets = null;
            int seed = 1;
            // Each option takes the next argument as its value. An unknown option, or one given
            // last with no value, falls to the usage message; a lone "--seed", for example, exits
            // with code 2.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data" when i + 1 < args.Length:
                        data = args[++i];
                        break;
                    case "--seed" when i + 1 < args.Length:
                        seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
                        break;
                    case "--assets" when i + 1 < args.Length:
                        assets = args[++i];
                        break;
                    default:
                        Console.Error.WriteLine("usage: Host [--data DIR] [--seed N] [--assets DIR]");
                        return 2;
                }
            }
            // Flushing after every line lets a process reading through a pipe see each reply as
            // soon as it is written.
            EngineHost.Log = line =>
            {
                Console.WriteLine(line);
                Console.Out.Flush();
            };
            EngineHost.Boot(assets, data, seed);
            EngineHost.LoadScene("TG_InitScene");

            // Console reads block, so a background thread moves lines into this queue while the
            // main loop waits on it with a timeout. CompleteAdding at end of input marks the queue
            // as finished once it drains. Being a background thread, it does not keep the process
            // alive after Main returns.
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            // Piped input runs frames only as the commands ask, so a script gives the same run every time;
            // at a terminal the game also runs in real time between commands.
            bool realTime = !Console.IsInputRedirected;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            long frames = 0;
            while (!EngineHost.QuitRequested)
            {
                string command;
                // This becomes true only after input has ended and every queued command has been
                // taken. The game then runs on as with "wait 2" before shutting down.
                if (lines.IsCompleted)
                {
                    EngineHost.Run(2f);
                    break;
                }
                if (realTime)
                {
                    // Waits at most 5 ms for a command. Meanwhile frames fall due at 60 per second
                    // of wall time: after 1500 ms, 90 are due, and one frame runs per pass while
                    // fewer than that have run.
                    if (!lines.TryTake(out command, 5))
                    {
                        if (clock.ElapsedMilliseconds * 60 / 1000 > frames)
                        {
                            EngineHost.Frame();
                            frames++;
                        }
                        continue;
                    }
                }
                else if (!lines.TryTake(out command, Timeout.Infinite))
                {
                    // Reached only when input has ended with the queue empty; the next pass leaves
                    // through the IsCompleted branch.
                    continue;
                }
                if (!Execute(command.Trim()))
                {
                    break;
                }
                // Counts the frames as caught up to now, so time spent on a command is not made up
                // later with a burst of frames.
                frames = clock.ElapsedMilliseconds * 60 / 1000;
            }
            EngineHost.Quit();
            return 0;
        }

        /// <summary>
        /// Runs one command line and returns false only for quit; blank lines and lines starting
        /// with # are skipped. The verb is the text before the first space, and the trimmed
        /// remainder is its argument.
        /// </summary>
        private static bool Execute(string line)
        {
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            int space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "click":
                        if (rest.Length == 0)
                        {
                            EngineHost.Click();
                        }
                        else
                        {
                            EngineHost.Click(rest);
                        }
                        break;
                    case "mouse":
                        // Expects x then y. Fewer than two numbers raises
                        // IndexOutOfRangeException, which is reported as a bad command.
                        var xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        EngineHost.SetMouse(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                        break;
                    case "down":
                        // Without an argument the button is 0; the following frame lets the engine
                        // see the change.
                        EngineHost.MouseDown(rest.Length == 0 ? 0 : MouseButton(rest));
                        EngineHost.Frame();
                        break;
                    case "up":
                        EngineHost.MouseUp(rest.Length == 0 ? 0 : MouseButton(rest));
                        EngineHost.Frame();
                        break;
                    case "scroll":
                        EngineHost.Scroll(float.Parse(rest, CultureInfo.InvariantCulture));
                        EngineHost.Frame();
                        break;
                    case "key":
                        // Key names match KeyCode members ignoring case, and an unknown name is
                        // reported as a bad command. Two frames run after the key.
                        EngineHost.Key(Enum.Parse<KeyCode>(rest, true));
                        EngineHost.Frame();
                        EngineHost.Frame();
                        break;
                    case "wait":
                        EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                        break;
                    case "show":
                        EngineHost.Log(EngineHost.Show(rest));
                        break;
                    case "quit":
                        return false;
                    default:
                        EngineHost.Log("[host] unknown command: " + line);
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // Parse errors, missing arguments and bad key or button values land here, and the
                // loop carries on.
                EngineHost.Log("[host] bad command: " + line);
            }
            catch (Exception e)
            {
                // Any other failure is logged with its type and message and does not stop the
                // loop.
                EngineHost.Log("[host] " + line + ": " + e.GetType().Name + ": " + e.Message);
            }
            return true;
        }

        /// <summary>
        /// Accepts only 0, 1 or 2; anything else throws FormatException so the caller reports a bad
        /// command.
        /// </summary>
        private static int MouseButton(string text)
        {
            int button = int.Parse(text, CultureInfo.InvariantCulture);
            if (button < 0 || button > 2)
            {
                throw new FormatException();
            }
            return button;
        }
    }
}
