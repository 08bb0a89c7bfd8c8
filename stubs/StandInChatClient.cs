// Stand-in for the language model behind IChatClient, which can't be reached here: it answers with its
// model name, the last user message's text and the names of the files attached to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.AI;

namespace Stubs;

public sealed class StandInChatClient(string modelName) : IChatClient
{
    public Task<ChatResponse> GetResponseAsync(IEnumerable<ChatMessage> messages, ChatOptions? options = null, CancellationToken cancellationToken = default)
        => Task.FromResult(new ChatResponse(new ChatMessage(ChatRole.Assistant, Answer(messages))));

    /// <summary>Streams the same answer word by word.</summary>
    public async IAsyncEnumerable<ChatResponseUpdate> GetStreamingResponseAsync(IEnumerable<ChatMessage> messages, ChatOptions? options = null, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        foreach (var word in Regex.Split(Answer(messages), "(?<= )"))
        {
            yield return new ChatResponseUpdate(ChatRole.Assistant, word);
        }
    }

    private string Answer(IEnumerable<ChatMessage> messages)
    {
        var last = messages.Last(m => m.Role == ChatRole.User);
        return String.Join(" ", [modelName + ":", last.Text, .. last.Contents.OfType<DataContent>().Select(f => f.Name)]);
    }

    public object? GetService(Type serviceType, object? serviceKey = null) => null;

    public void Dispose() { }
}
