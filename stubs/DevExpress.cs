// Stand-ins for the parts of the DevExpress UI suite that the library calls; the suite is served by
// no registry here. Plain WinForms types and a service container, with called members only.
using System;
using System.Windows.Forms;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl { }

    public class XtraForm : Form { }

    /// <summary>A drop-down list whose items are reached through <see cref="Properties"/>.</summary>
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit() => DropDownStyle = ComboBoxStyle.DropDownList;

        public ComboBoxEdit Properties => this;
    }
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }
}

namespace DevExpress.AIIntegration
{
    public static class AIDesktopServices
    {
        /// <summary>The container that chats created from now on resolve their client key against.</summary>
        internal static IServiceProvider? Current;

        /// <summary>Makes the registrations made so far the container of the chats created after this call.</summary>
        public static IServiceCollection AddDevExpressAIDesktop(this IServiceCollection services)
        {
            Current = services.BuildServiceProvider();
            return services;
        }
    }
}

namespace DevExpress.AIIntegration.Blazor.Chat
{
    public enum ResponseContentFormat { PlainText, Markdown }
}

namespace DevExpress.AIIntegration.Blazor.Chat.WebView
{
    public class AIChatControlMarkdownConvertEventArgs(string markdownText) : EventArgs
    {
        public string MarkdownText { get; } = markdownText;

        public MarkupString HtmlText { get; set; }
    }
}
