// Stand-in for the DevExpress AI chat control, which no registry here serves: a transcript, an input
// box, Send and Attach buttons, and a conversation with the IChatClient registered under its key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

using DevExpress.AIIntegration.Blazor.Chat;
using DevExpress.AIIntegration.Blazor.Chat.WebView;
using DevExpress.Utils;

using Microsoft.Extensions.AI;
using Microsoft.Extensions.DependencyInjection;

namespace DevExpress.AIIntegration.WinForms.Chat;

public class AIChatControl : UserControl
{
    // The container current when this chat is created, so a chat keeps the clients of its own build.
    private readonly IServiceProvider? services = AIDesktopServices.Current;
    private readonly List<ChatMessage> history = new();
    private readonly List<AIContent> files = new();
    private readonly TextBox transcript = new() { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
    private readonly TextBox input = new() { Dock = DockStyle.Fill };
    private readonly Button attach = new() { Text = "Attach", Dock = DockStyle.Right, Visible = false };

    public AIChatControl()
    {
        var send = new Button { Text = "Send", Dock = DockStyle.Right };
        send.Click += async (_, _) => await SendAsync();
        attach.Click += (_, _) => Attach();
        Controls.Add(transcript);
        Controls.Add(new Panel { Dock = DockStyle.Bottom, Height = 30, Controls = { input, attach, send } });
    }

    public object? ChatClientServiceKey { get; set; }

    public DefaultBoolean UseStreaming { get; set; }

    public DefaultBoolean FileUploadEnabled
    {
        set => attach.Visible = value == DefaultBoolean.True;
    }

    public ResponseContentFormat ContentFormat { get; set; }

    public event EventHandler<AIChatControlMarkdownConvertEventArgs>? MarkdownConvert;

    private void Attach()
    {
        using var dialog = new OpenFileDialog();
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            files.Add(new DataContent(File.ReadAllBytes(dialog.FileName), "application/octet-stream") { Name = dialog.SafeFileName });
        }
    }

    private async Task SendAsync()
    {
        if (input.Text.Length == 0) return;
        history.Add(new ChatMessage(ChatRole.User, [new TextContent(input.Text), .. files]));
        transcript.AppendText("> " + input.Text + Environment.NewLine);
        files.Clear();
        input.Clear();
        var before = transcript.Text;
        try
        {
            var client = services!.GetRequiredKeyedService<IChatClient>(ChatClientServiceKey);
            var answer = "";
            if (UseStreaming == DefaultBoolean.True)
            {
                await foreach (var update in client.GetStreamingResponseAsync(history))
                {
                    transcript.Text = before + Render(answer += update.Text);
                }
            }
            else
            {
                transcript.Text = before + Render(answer = (await client.GetResponseAsync(history)).Text);
            }
            transcript.AppendText(Environment.NewLine);
            history.Add(new ChatMessage(ChatRole.Assistant, answer));
        }
        catch (Exception error)
        {
            transcript.AppendText(error.Message + Environment.NewLine);
        }
    }

    private string Render(string answer)
    {
        if (ContentFormat != ResponseContentFormat.Markdown) return answer;
        var args = new AIChatControlMarkdownConvertEventArgs(answer);
        MarkdownConvert?.Invoke(this, args);
        return args.HtmlText.ToString();
    }
}
