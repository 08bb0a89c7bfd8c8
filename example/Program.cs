using System;
using System.Windows.Forms;

using Belveza.Forms.AI;

using Stubs;

internal static class Program
{
    /// <summary>
    /// Windows Forms needs the UI thread in a single-threaded COM apartment.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        var builder = new AIIntegrationBuilder()
            .AddChatClient("First", new StandInChatClient("first-model"))
            .AddChatClient("Second", new StandInChatClient("second-model"));
        Application.Run(builder.BuildWindow());
    }
}
