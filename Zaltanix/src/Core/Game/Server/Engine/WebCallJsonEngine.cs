/*
 * Sends a call as a blocking form POST and routes the outcome to one callback. The address comes
 * from CoreServerSettings, and the timeout and logging switch come from an optional settings
 * asset. A success status merges the JSON answer into the call; anything else becomes an error
 * text that selects onFailure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.Core.Game.Server.Engine {
    /// <summary>
    /// Posts a call's parameters as a form to the server address plus the call's command and
    /// fills the call's public fields from the JSON answer. It waits for the answer, so the ok or
    /// fail action has run when Send returns.
    /// </summary>
    public class WebCallJsonEngine {
        /// <summary>
        /// Every engine shares this one client, and its infinite timeout leaves the per-call
        /// cancellation token as the only limit.
        /// </summary>
        static readonly HttpClient Http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly CoreServerSettings _server;
        readonly WebCallJsonEngineSettings _settings;

        [Inject]
        public WebCallJsonEngine(CoreServerSettings server, [Inject(Optional = true)] WebCallJsonEngineSettings settings) {
            _server = server;
            _settings = settings;
        }

        public void Send(CallBase call, string command, Dictionary<string, string> parameters, Action<CallBase> onSuccess, Action<CallBase> onFailure) {
            // Trailing slashes of the address are trimmed, so a command that begins with a slash
            // joins it with exactly one.
            var url = _server.url.TrimEnd('/') + command;
            string error = null;
            try {
                // Without a settings asset the limit is 10 seconds; it covers sending and opening
                // the answer stream.
                var timeout = TimeSpan.FromSeconds(_settings != null ? _settings.timeoutSeconds : 10f);
                using (var cancel = new CancellationTokenSource(timeout))
                using (var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(parameters) })
                using (var response = Http.Send(request, cancel.Token)) {
                    var answer = new StreamReader(response.Content.ReadAsStream(cancel.Token)).ReadToEnd();
                    if (_settings != null && _settings.logCalls) {
                        Debug.Log(command + " -> " + (int)response.StatusCode + " " + answer);
                    }
                    if (response.IsSuccessStatusCode) {
                        JsonConvert.PopulateObject(answer, call);
                    } else {
                        error = (int)response.StatusCode + " " + answer;
                    }
                }
            } catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is JsonException || e is IOException) {
                // Only network, timeout, JSON and IO errors become a failure; any other exception
                // leaves Send with no callback run.
                error = e.Message;
            }

            if (error != null) {
                Debug.LogWarning("Call " + command + " failed: " + error);
                onFailure?.Invoke(call);
            } else {
                onSuccess?.Invoke(call);
            }
        }
    }
}
