using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.AIIntegration;
using DevExpress.XtraEditors;

using Microsoft.Extensions.AI;
using Microsoft.Extensions.DependencyInjection;

namespace Belveza.Forms.AI;

/// <summary>
/// Builder with fluent API for configuring DevExpress AI integration chat.
/// </summary>
public sealed class AIIntegrationBuilder
{
    private readonly List<(string name, IChatClient client)> clients = new();
    private bool streaming = true;
    private bool markdown = true;
    private bool uploads = true;

    /// <summary>
    /// Registers a named chat client.
    /// </summary>
    public AIIntegrationBuilder AddChatClient(string name, IChatClient client)
    {
        // Names are not checked here; a repeated name adds a second keyed registration, while the
        // host keeps one chat per name ignoring case, the later one replacing the earlier.
        clients.Add((name, client));
        return this;
    }

    /// <summary>
    /// Enables or disables streamed assistant responses.
    /// </summary>
    public AIIntegrationBuilder UseStreaming(bool enabled = true)
    {
        streaming = enabled;
        return this;
    }

    /// <summary>
    /// Enables or disables markdown rendering.
    /// </summary>
    public AIIntegrationBuilder UseMarkdown(bool enabled = true)
    {
        markdown = enabled;
        return this;
    }

    /// <summary>
    /// Enables or disables file upload UI.
    /// </summary>
    public AIIntegrationBuilder AllowFileUploads(bool enabled = true)
    {
        uploads = enabled;
        return this;
    }

    /// <summary>
    /// Creates the chat host control.
    /// </summary>
    public AIChatHostControl BuildControl()
    {
        // Building with no clients would leave the host selector empty, and selecting index zero
        // there cannot show a chat.
        if (clients.Count == 0)
        {
            throw new InvalidOperationException("Add at least one named IChatClient before building the AI chat.");
        }

        // A new collection is made on every build, so each built control gets its own
        // registrations.
        var services = new ServiceCollection();
        foreach (var item in clients)
        {
            services.AddKeyedChatClient(item.name, item.client);
        }

        // Registered after the keyed clients; the resulting collection is not kept past this
        // method.
        services.AddDevExpressAIDesktop();
        // The flags are read at build time, so later builder calls do not affect controls already
        // built.
        return new AIChatHostControl(clients.Select(x => x.name), streaming, markdown, uploads);
    }

    /// <summary>
    /// Creates a form containing the chat UI.
    /// </summary>
    public Form BuildWindow(string title = "AI Chat", Size? size = null) => new XtraForm
    {
        Text = title,
        StartPosition = FormStartPosition.CenterParent,
        Size = size ?? new Size(900, 700),
        Controls = { BuildControl() }
    };

    /// <summary>
    /// Shows the chat UI as a modeless window.
    /// </summary>
    public Form ShowWindow(IWin32Window? owner = null, string title = "AI Chat")
    {
        // Every call builds a new form and a new host control, with no state shared between
        // windows.
        var form = BuildWindow(title);
        if (owner is null) form.Show();
        else form.Show(owner);
        return form;
    }

    /// <summary>
    /// Loads the chat UI into an existing <see cref="Control"/>.
    /// </summary>
    public AIChatHostControl LoadInto(Control container)
    {
        // Added after existing children and brought to front, so it docks to fill the space left
        // by them.
        var host = BuildControl();
        container.Controls.Add(host);
        host.BringToFront();
        return host;
    }
}
