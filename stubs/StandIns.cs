// Stand-ins for the parts of the DevExpress UI suite that the library calls, and for MarkupString, whose
// package has no .NET Framework build: none is served here. Called members only.
using System;
using System.Windows.Forms;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl { }

    public class XtraForm : Form { }

    public class ComboBoxEdit : ComboBox
    {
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
        // The container that chats created from now on resolve their client key against.
        internal static IServiceProvider? Current;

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

namespace Microsoft.AspNetCore.Components
{
    public readonly struct MarkupString(string value)
    {
        public override string ToString() => value;
    }
}
