// Part of the Android stand-in's launcher: the program's start. Starts the app's MainLauncher
// activity, keeps the main loop running, and takes typed lines on standard input (see Usage).
using System;
using System.IO;
using System.Threading;
using AndroidLauncher;

const string Usage = @"lines: show | tap TEXT-OR-NAME | type NAME TEXT | pick NAME INDEX | swipe N | back
       widget add|show|tap|remove | locale NAME | wait SECONDS | quit";

var phone = new Phone(Phone.FindPackage());
Android.App.Application.ActivityStartRequested += intent => Console.WriteLine("activity start requested: " + intent.Component?.FullName);
bool quit = false;

void Execute(string line)
{
    var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0) return;
    string Rest(int i) => string.Join(' ', parts, i, parts.Length - i);
    switch (parts[0])
    {
        case "show": Console.Write(Phone.Show()); break;
        case "tap": Phone.Tap(Rest(1)); break;
        case "type": Phone.Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
        case "pick": Phone.Pick(parts[1], int.Parse(parts[2])); break;
        case "swipe": Phone.Swipe(int.Parse(parts[1])); break;
        case "back": Phone.Back(); break;
        case "locale": phone.SetLocale(parts[1]); break;
        case "widget" when parts.Length > 1 && parts[1] == "add": phone.WidgetAdd(); break;
        case "widget" when parts.Length > 1 && parts[1] == "show": Console.Write(phone.WidgetShow(Path.GetTempPath())); break;
        case "widget" when parts.Length > 1 && parts[1] == "tap": phone.WidgetTap(); break;
        case "widget" when parts.Length > 1 && parts[1] == "remove": phone.WidgetRemove(); break;
        case "quit": quit = true; break;
        default: Console.WriteLine(Usage); return;
    }
    if (parts[0] != "show" && parts[0] != "quit") Console.WriteLine("ok");
}

phone.StartActivity();
Console.WriteLine("started " + phone.Activity.GetType().FullName + "; " + Usage);

// Lines are read on their own thread and run one at a time on the main loop; "wait" just sleeps
// there while the main loop goes on.
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null && !quit)
    {
        if (line.StartsWith("wait ")) { Thread.Sleep(TimeSpan.FromSeconds(double.Parse(line.Substring(5)))); continue; }
        using var done = new ManualResetEventSlim();
        Phone.Loop.Post(() =>
        {
            try { Execute(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            finally { done.Set(); }
        });
        done.Wait();
    }
    quit = true;
    Phone.Loop.Post(() => { });
}) { IsBackground = true }.Start();

while (!quit)
{
    try { phone.PumpOnce(); }
    catch (Exception e) { Console.WriteLine("error on the main loop: " + e); }
}
