/*
 * Tests the HTTP client of the document-management API against a handler that never opens a
 * connection. Each client is built on an HttpClient with a fixed test base address. The tests
 * check three things: the exact path, query and body the client sends, how a failing status
 * becomes an exception, and how an empty, plain or JSON body becomes a result.
 */
using System.Net;
using System.Text;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Tests.Loodsman;

public class LoodsmanClientTests
{
    /// <summary>
    /// Answers every request with one status and body and keeps the last request.
    /// </summary>
    private sealed class StubHandler(HttpStatusCode status, string body) : HttpMessageHandler
    {
        /// <summary>
        /// Set on each call, so after a test it holds the last request the client sent; it stays
        /// null if nothing was sent.
        /// </summary>
        public HttpRequestMessage? Request { get; private set; }
        public string? RequestBody { get; private set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Request = request;
            // Null when the request carries no content; otherwise the body is read into a string
            // while the request is still in hand, so a test can inspect it later.
            RequestBody = request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
            // Every request gets the same status and JSON-typed body whatever its path, so each
            // handler fixes exactly one reply for a test.
            return new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    /// <summary>
    /// The trailing slash on the base address makes relative request paths append after it, giving
    /// the /api/v4/... URIs the tests expect.
    /// </summary>
    private static LoodsmanClient CreateClient(StubHandler handler) =>
        new(new HttpClient(handler) { BaseAddress = new Uri("http://pdm.test/") });

    [Fact]
    public async Task FailingStatusThrowsWithBodyAndCode()
    {
        // The body the server answers with; the test checks that the exception keeps it unchanged
        // as Response and takes 409 from the status.
        const string problem = "{\"title\":\"Объект заблокирован\",\"status\":409}";
        var handler = new StubHandler(HttpStatusCode.Conflict, problem);

        // The input DTO is empty because only the 409 reply matters here; the handler still
        // records the request the client sent before failing.
        var ex = await Assert.ThrowsAsync<LoodsmanClientException>(() =>
            CreateClient(handler).EditObject.KillVersionsAsync(new KillVersionsInputDto(), CancellationToken.None));

        Assert.Equal(409, ex.StatusCode);
        Assert.Equal(problem, ex.Response);
        Assert.Equal(HttpMethod.Post, handler.Request!.Method);
        Assert.Equal("http://pdm.test/api/v4/EditObject/kill-versions", handler.Request.RequestUri!.ToString());
        // Even an empty input DTO goes out as a JSON object body.
        Assert.StartsWith("{", handler.RequestBody);
    }

    [Fact]
    public async Task BuildsQueryAndReadsTheDtosOfTheMode()
    {
        // The reply array holds one state and one null entry; the single result asserted below
        // shows the null entry does not become a second state.
        var handler = new StubHandler(HttpStatusCode.OK, "[{\"name\":\"В работе\",\"isDefault\":1},null]");

        // The mode number chooses the DTO type the items are read as; with 3 they come back as
        // GetInfoAboutTypeMode3OutputDto.
        var states = await CreateClient(handler).Metadata.GetInfoAboutTypeAsync("Деталь & Сборка", 3, CancellationToken.None);

        // The type name is percent-encoded as UTF-8, with the space as %20 and the ampersand as
        // %26 so it cannot split the query; the flag the call did not pass is still sent, as
        // False.
        Assert.Equal("/api/v4/Metadata/get-info-about-type?typeName=%D0%94%D0%B5%D1%82%D0%B0%D0%BB%D1%8C%20%26%20%D0%A1%D0%B1%D0%BE%D1%80%D0%BA%D0%B0&mode=3&setAlphaChannel=False",
            handler.Request!.RequestUri!.PathAndQuery);
        var state = Assert.IsType<GetInfoAboutTypeMode3OutputDto>(Assert.Single(states));
        Assert.Equal(("В работе", 1), (state.Name, state.IsDefault));
    }

    [Fact]
    public async Task EmptyReplyGivesDefaultAndPlainTextIsAString()
    {
        // A 204 with an empty body gives the default, null for this string result, instead of a
        // parse error; a bare 17 and a JSON string "17" both read as the same text.
        Assert.Null(await CreateClient(new StubHandler(HttpStatusCode.NoContent, "")).CheckOut.CurrentCheckOutAsync(CancellationToken.None));
        Assert.Equal("17", await CreateClient(new StubHandler(HttpStatusCode.OK, "17")).CheckOut.CurrentCheckOutAsync(CancellationToken.None));
        Assert.Equal("17", await CreateClient(new StubHandler(HttpStatusCode.OK, "\"17\"")).CheckOut.CurrentCheckOutAsync(CancellationToken.None));
    }
}
