using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.AIIntegration.Blazor.Chat;
using DevExpress.AIIntegration.Blazor.Chat.WebView;
using DevExpress.AIIntegration.WinForms.Chat;
using DevExpress.Utils;
using DevExpress.XtraEditors;

using Ganss.Xss;

using Markdig;

using Microsoft.AspNetCore.Components;

namespace Belveza.Forms.AI;

/// <summary>
/// WinForms host for DevExpress <see cref="AIChatControl"/> instances, with a named-client selector and markdown sanitization hook.
/// </summary>
public sealed class AIChatHostControl : XtraUserControl
{
    /// <summary>
    /// Case-insensitive keys mean names differing only in case share one entry, the later chat
    /// replacing the earlier in the lookup.
    /// </summary>
    private readonly Dictionary<string, AIChatControl> chats = new(StringComparer.OrdinalIgnoreCase);
    private readonly ComboBoxEdit selector = new() { Dock = DockStyle.Top };
    private readonly HtmlSanitizer sanitizer = new();

    /// <summary>
    /// Creates the WinForms chat host and selector UI for the configured named chat clients.
    /// </summary>
    public AIChatHostControl(IEnumerable<string> names, bool streaming, bool markdown, bool uploads)
    {
        Dock = DockStyle.Fill;

        foreach (var name in names)
        {
            var chat = new AIChatControl
            {
                Dock = DockStyle.Fill,
                Visible = false,
                ChatClientServiceKey = name,
                UseStreaming = streaming ? DefaultBoolean.True : DefaultBoolean.False,
                FileUploadEnabled = uploads ? DefaultBoolean.True : DefaultBoolean.False
            };

            if (markdown)
            {
                chat.ContentFormat = ResponseContentFormat.Markdown;
                // Only hooked when markdown is on; otherwise replies are shown in the control's
                // default format.
                chat.MarkdownConvert += ConvertMarkdown;
            }

            // A repeated name still adds a new control and selector item, but only the last chat
            // is reachable through this map.
            chats[name] = chat;
            Controls.Add(chat);
            selector.Properties.Items.Add(name);
        }

        selector.SelectedValueChanged += (_, _) => SelectChat(Convert.ToString(selector.SelectedItem));
        // Added after the chats so the top-docked selector takes its strip first and the chats
        // fill the rest.
        Controls.Add(selector);
        // Assumes at least one name; the builder refuses to build with an empty list.
        selector.SelectedIndex = 0;
        // Called explicitly so a chat is visible even if setting the index raised no change event.
        SelectChat(Convert.ToString(selector.SelectedItem));
    }

    /// <summary>
    /// Shows only the selected chat client instance.
    /// </summary>
    private void SelectChat(string? name)
    {
        foreach (var chat in chats)
        {
            chat.Value.Visible = String.Equals(chat.Key, name, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Converts markdown emitted by the AI control and sanitizes the resulting HTML.
    /// </summary>
    private void ConvertMarkdown(object? sender, AIChatControlMarkdownConvertEventArgs e)
    {
        // Markdown becomes HTML first, then is sanitized, so raw HTML inside the reply is filtered
        // too.
        e.HtmlText = new MarkupString(sanitizer.Sanitize(Markdig.Markdown.ToHtml(e.MarkdownText)));
    }
}
