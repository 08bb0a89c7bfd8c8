using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Belveza.Forms.AI;

using DevExpress.AIIntegration.WinForms.Chat;
using DevExpress.XtraEditors;

using Microsoft.Extensions.AI;

using Stubs;

using Xunit;

public class JobTests
{
    /// <summary>
    /// Clients answer as "a" and "b", so an answer of "a: x" proves the message reached the client
    /// named A.
    /// </summary>
    private static AIIntegrationBuilder Two() => new AIIntegrationBuilder()
        .AddChatClient("A", new StandInChatClient("a")).AddChatClient("B", new StandInChatClient("b"));

    /// <summary>
    /// Pre-order walk: each control comes before its children, so boxes and buttons nested in the
    /// chat's panels are found.
    /// </summary>
    private static IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => All(c).Prepend(c));

    /// <summary>
    /// Single fails unless exactly one chat among the host's own children is visible.
    /// </summary>
    private static AIChatControl Shown(Control host) => host.Controls.OfType<AIChatControl>().Single(c => c.Visible);

    private static ComboBoxEdit Selector(Control host) => host.Controls.OfType<ComboBoxEdit>().Single();

    // Types into the shown chat, presses Send and returns the transcript's last line.
    private static string Send(Control host, string text)
    {
        var controls = All(Shown(host)).ToList();
        controls.OfType<TextBox>().Single(b => !b.ReadOnly).Text = text;
        controls.OfType<Button>().Single(b => b.Text == "Send").PerformClick();
        // The transcript ends each answer with a newline, so its last line is empty. Sending "x"
        // to A gives the lines "> x", "a: x" and "", and this returns "a: x", or the error message
        // if the send failed.
        return controls.OfType<TextBox>().Single(b => b.ReadOnly).Lines.Last(l => l.Length > 0);
    }

    [Fact]
    public void BuildControl_lists_the_names_and_shows_the_first_chat_or_refuses_no_client()
    {
        var host = Two().BuildControl();
        Assert.Equal(["A", "B"], Selector(host).Items.Cast<string>());
        Assert.Equal(2, host.Controls.OfType<AIChatControl>().Count());
        Assert.Contains("a: x", Send(host, "x"));
        Assert.Contains("IChatClient", Assert.Throws<InvalidOperationException>(() => new AIIntegrationBuilder().BuildControl()).Message);
    }

    [Fact]
    public void Choosing_a_name_shows_its_chat_and_a_name_repeated_in_other_case_the_later()
    {
        // "b" differs from "B" only in case, so the later client "c" takes that entry and index 1
        // reaches it.
        var host = Two().AddChatClient("b", new StandInChatClient("c")).BuildControl();
        Selector(host).SelectedIndex = 1;
        Assert.Contains("c: x", Send(host, "x"));
    }

    [Theory]
    [InlineData(true, "stream")]
    [InlineData(false, "whole")]
    public void A_message_goes_with_the_conversation_to_the_named_client_of_its_own_build(bool streaming, string call)
    {
        var calls = new List<string>();
        var client = new StandInChatClient("own").AsBuilder().Use(
            (messages, options, next, token) => { calls.Add("whole" + messages.Count()); return next.GetResponseAsync(messages, options, token); },
            (messages, options, next, token) => { calls.Add("stream" + messages.Count()); return next.GetStreamingResponseAsync(messages, options, token); }).Build();
        var host = new AIIntegrationBuilder().AddChatClient("A", client).AddChatClient("B", client).UseStreaming(streaming).BuildControl();
        // A second build made after host; answers still reading "own" show that host's chats keep
        // the clients of their own build.
        Two().BuildControl();
        Send(host, "one");
        Assert.Contains("own: two", Send(host, "two"));
        Selector(host).SelectedIndex = 1;
        Send(host, "three");
        // Each call logs the history length. Chat A sends 1, then 3 (one, its answer, two). Chat B
        // keeps its own history, so it sends 1.
        Assert.Equal([call + 1, call + 3, call + 1], calls);
    }

    [Fact]
    public void Markdown_answers_are_sanitized_html_or_plain_text_when_off()
    {
        var html = Send(Two().BuildControl(), "**hi** <script>x</script>");
        // With Markdown on by default, the answer line holds HTML: the bold becomes a strong tag
        // and the script element is dropped.
        Assert.Contains("<strong>hi</strong>", html);
        Assert.DoesNotContain("script", html);
        Assert.Equal("a: **hi** <script>x</script>", Send(Two().UseMarkdown(false).BuildControl(), "**hi** <script>x</script>"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Every_chat_offers_Attach_only_when_uploads_are_on(bool uploads)
    {
        var host = Two().AllowFileUploads(uploads).BuildControl();
        foreach (var index in new[] { 0, 1 })
        {
            Selector(host).SelectedIndex = index;
            Assert.Equal(uploads, All(Shown(host)).Single(c => c.Text == "Attach").Visible);
        }
    }

    [Fact]
    public void BuildWindow_holds_the_host_with_title_size_and_centred_on_parent()
    {
        using var form = Two().BuildWindow("T");
        Assert.Equal(("T", new Size(900, 700), FormStartPosition.CenterParent), (form.Text, form.Size, form.StartPosition));
        Assert.IsType<AIChatHostControl>(form.Controls.Cast<Control>().Single());
    }

    [Fact]
    public void ShowWindow_shows_a_modeless_window_with_or_without_owner()
    {
        using var owner = new Form();
        using var plain = Two().ShowWindow(title: "T");
        using var owned = Two().ShowWindow(owner);
        Assert.True(plain.Visible && owned.Visible);
        Assert.Equal(("T", null, owner), (plain.Text, plain.Owner, owned.Owner));
    }

    [Fact]
    public void LoadInto_adds_the_host_after_the_children_in_front()
    {
        var container = new Panel { Controls = { new Label() } };
        var host = Two().LoadInto(container);
        Assert.Equal(2, container.Controls.Count);
        // Index 0 of a Controls collection is the front of the z-order, so the host, added after
        // the label, sits in front of it.
        Assert.Same(host, container.Controls[0]);
    }
}
