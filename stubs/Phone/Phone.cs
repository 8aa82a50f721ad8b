// Part of the phone stand-in (stubs/Phone): starts the app as Android does (MauiProgram, the window,
// the shell's pages), shows its screen as text and takes the finger's commands.
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using ZalraVex;

namespace Phone;

public sealed class Phone : IDisposable
{
    private readonly UiThread ui = new();
    private readonly List<string> events = new();
    private readonly List<Question> questions = new();
    private MauiContext context;
    private Window window;

    public Phone()
    {
        ui.Ticker.Thread = ui;
        ui.OnError = e => Say($"error: {e.GetType().Name}: {e.Message}");
    }

    /// <summary>
    /// What the user is asked (alert, prompt or action sheet) and waits for an answer.
    /// </summary>
    private sealed record Question(bool IsPrompt, string Title, string Message, string Accept, string Cancel, string Placeholder, string[] Buttons, Action<string> Answer);

    internal Shell Shell => window?.Page as Shell;

    internal Page CurrentPage => Shell?.CurrentPage ?? window?.Page;

    public string Screen { get; private set; }

    private void Say(string line)
    {
        lock (events)
            events.Add(line);
    }

    /// <summary>
    /// Switches the phone on and starts the app; gives back the first screen.
    /// </summary>
    public string Start()
    {
        ui.Invoke(() =>
        {
            var dispatcher = new UiDispatcher(ui);
            DispatcherProvider.SetCurrent(dispatcher);
            Device.Install(new Device(Say));

            var mauiApp = MauiProgram.CreateMauiApp();
            var services = new ServiceCollection();
            services.AddSingleton<IAnimationManager>(new AnimationManager(ui.Ticker));
            // Alerts, prompts and action sheets open no dialog as they do on Android: each one is
            // queued as a Question and shown under the screen text, and its task ends only when an
            // answer command picks a button or gives the text.
            services.AddKeyedSingleton<Func<Page, AlertArguments, Task<bool>>>("Microsoft.Maui.Controls.DisplayAlert", (page, args) => Ask(false, args.Title, args.Message, args.Accept, args.Cancel, null, null, a => a == args.Accept));
            services.AddKeyedSingleton<Func<Page, PromptArguments, Task<string>>>("Microsoft.Maui.Controls.DisplayPrompt", (page, args) => Ask(true, args.Title, args.Message, args.Accept, args.Cancel, args.Placeholder, null, a => a));
            services.AddKeyedSingleton<Func<Page, ActionSheetArguments, Task<string>>>("Microsoft.Maui.Controls.DisplayActionSheet", (page, args) => Ask(false, args.Title, null, null, args.Cancel, null, args.Buttons.ToArray(), a => a));
            context = new MauiContext(new PhoneServices(services.BuildServiceProvider(), mauiApp.Services));

            var app = (Application)mauiApp.Services.GetRequiredService<IApplication>();
            // Unlike Android, where handlers build native views, the app, the window and (through
            // Attach) every visual element get no-op handlers, so nothing is drawn natively and
            // the screen exists only as the text Screen draws.
            app.Handler = Handler(new NoopApplicationHandler());
            window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
            window.Handler = Handler(new NoopWindowHandler());
            window.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(Window.Page))
                    ShowShell();
            };
            ShowShell();
        }).Wait();
        return Settle();
    }

    private T Handler<T>(T handler) where T : IElementHandler
    {
        handler.SetMauiContext(context);
        return handler;
    }

    private Task<T> Ask<T>(bool isPrompt, string title, string message, string accept, string cancel, string placeholder, string[] buttons, Func<string, T> result)
    {
        var answer = new TaskCompletionSource<T>();
        Question question = null;
        question = new Question(isPrompt, title, message, accept, cancel, placeholder, buttons, a =>
        {
            questions.Remove(question);
            answer.SetResult(a == cancel && accept != null ? default : result(a));
        });
        questions.Add(question);
        return answer.Task;
    }

    private void ShowShell()
    {
        if (Shell is not Shell shell)
            return;
        shell.Navigated += (_, _) => ui.Post(_ => ShowCurrentPage(), null);
        shell.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName is nameof(Shell.CurrentItem) or nameof(Shell.CurrentState))
                ui.Post(_ => ShowCurrentPage(), null);
        };
        ShowCurrentPage();
    }

    /// <summary>
    /// Does what Android's renderer does for the shell: creates the visible content page and gives
    /// every view on screen a handler.
    /// </summary>
    private void ShowCurrentPage()
    {
        if (Shell is not Shell shell)
            return;
        Attach(shell);
        if (shell.CurrentItem?.CurrentItem?.CurrentItem is ShellContent content)
            ((IShellContentController)content).GetOrCreateContent();
        if (CurrentPage is Page page)
            foreach (var element in page.GetVisualTreeDescendants().OfType<Element>().Prepend(page))
                Attach(element);
    }

    private void Attach(Element element)
    {
        if (element is VisualElement view && view.Handler == null)
            view.Handler = Handler(new NoopViewHandler());
    }

    /// <summary>
    /// Waits until the app is idle, then draws the screen, after what the device said.
    /// </summary>
    private string Settle()
    {
        ui.WaitIdle(() => questions.Count > 0, TimeSpan.FromSeconds(20));
        string screen = ui.Invoke(() =>
        {
            ShowCurrentPage();
            return new Screen(this).Draw(questions.FirstOrDefault() is Question q ? QuestionText(q) : null);
        });
        lock (events)
        {
            Screen = string.Concat(events.Select(e => $">> {e}\n")) + screen;
            events.Clear();
        }
        return Screen;
    }

    private static string QuestionText(Question q)
    {
        var buttons = (q.Buttons ?? []).Prepend(q.Accept).Append(q.Cancel).Where(b => b != null).Select(b => $"[ {b} ]");
        string field = q.IsPrompt ? $"\n  [{q.Placeholder}: ]" : "";
        return $"!! {q.Title}\n  {q.Message}{field}\n  {string.Join(" ", buttons)}";
    }

    /// <summary>
    /// Runs one command of the finger and gives back the screen that follows.
    /// </summary>
    public string Do(string command)
    {
        string verb = command.Split(' ', 2)[0].ToLowerInvariant();
        string rest = command.Length > verb.Length ? command[(verb.Length + 1)..].Trim() : "";
        string field = rest.Split('=', 2)[0].Trim();
        string value = rest.Contains('=') ? rest.Split('=', 2)[1].Trim() : "";
        string problem = ui.Invoke(() =>
        {
            try
            {
                return Command(verb, rest, field, value);
            }
            catch (Exception e)
            {
                return $"error: {e.GetType().Name}: {e.Message}";
            }
        });
        if (problem != null)
            Say(problem);
        return Settle();
    }

    private string Command(string verb, string rest, string field, string value)
    {
        var screen = new Screen(this);
        if (verb == "answer")
        {
            if (questions.FirstOrDefault() is not Question q)
                return "nothing is asked";
            q.Answer(q.IsPrompt ? rest : FindButton(q, rest));
            return null;
        }
        if (questions.Count > 0)
            return "answer the question on screen first";
        return verb switch
        {
            "tap" => screen.Tap(rest),
            "type" => screen.Type(field, value),
            "pick" => screen.Pick(field, value),
            "check" => screen.Check(rest),
            "date" => screen.Date(field, value),
            "menu" => screen.OpenMenu(),
            "back" => ((Page)Shell ?? CurrentPage)?.SendBackButtonPressed() == true ? null : "nothing to go back to",
            _ => "commands: tap TEXT, type FIELD = VALUE, pick FIELD = ITEM, check TEXT, date FIELD = yyyy-MM-dd, answer TEXT, menu, back, quit"
        };
    }

    private static string FindButton(Question q, string text)
    {
        var buttons = (q.Buttons ?? []).Append(q.Accept).Append(q.Cancel).Where(b => b != null);
        return buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase)) ?? q.Cancel;
    }

    public void Dispose() => ui.Dispose();

    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "SendTapped")]
    internal static extern void SendTapped(TapGestureRecognizer recognizer, View sender, Func<IElement, Point?> getPosition);
}
