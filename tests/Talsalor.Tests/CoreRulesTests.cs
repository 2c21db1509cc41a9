/*
 * Checks the app's core rules without any screens, using xUnit tests in the shared "app"
 * collection so they never run in parallel with the other app tests. The signing test captures one
 * real request from TalsalorHttpClient on a local HttpListener, then rebuilds the canonical
 * request, the derived key and the string to sign from the captured headers and body, and compares
 * the result with the Signature part of the Authorization header. The other tests cover Limit JSON
 * mapping, the casts between ResetInterval, its index and its name or code, and the e-mail and
 * password validation rules.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using com.talsalor.http;
using com.talsalor.model;
using Newtonsoft.Json;
using Talsalor;
using Talsalor.Converters;
using Xunit;

namespace Talsalor.Tests
{
    [Collection("app")]
    public class CoreRulesTests
    {
        static byte[] Hmac(byte[] key, string data) { return new HMACSHA256(key).ComputeHash(Encoding.UTF8.GetBytes(data)); }
        /// <summary>
        /// Lowercase hex, the form that the body hash, the canonical hash and the signature are
        /// compared in.
        /// </summary>
        static string Hex(byte[] bytes) { return Convert.ToHexString(bytes).ToLowerInvariant(); }

        [Fact]
        public async Task Request_is_signed_with_the_KG_HMAC_chain()
        {
            TestApp.Boot();
            var listener = new HttpListener();
            var port = TestApp.FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var client = new TalsalorHttpClient("http://127.0.0.1:" + port, "KEYID", "SECRET");
            // The task is not awaited here so the listener can accept the request; awaiting it
            // first would block, because nothing would answer.
            var call = client.Post("/app/parent", "{\"email\":\"a@b.example\"}", "a@b.example", "pw");
            var ctx = await listener.GetContextAsync();
            var body = new System.IO.StreamReader(ctx.Request.InputStream).ReadToEnd();
            ctx.Response.StatusCode = 200;
            ctx.Response.Close();
            // Completes only after the response is sent, so the client call finishes before the
            // listener stops.
            await call;
            listener.Stop();

            var auth = ctx.Request.Headers["Authorization"];
            Assert.StartsWith("KG-HMAC-SHA256 Credential=\"KEYID/", auth);
            // Returns the quoted value after name=", skipping the name plus the two characters ="
            // and stopping at the next quote. For Credential="KEYID/x" it returns KEYID/x.
            string Part(string name) { var i = auth.IndexOf(name + "=\"") + name.Length + 2; return auth.Substring(i, auth.IndexOf('"', i) - i); }
            var date = ctx.Request.Headers["X-Kg-Date"];
            // The first eight characters of X-Kg-Date form the short date used in the credential
            // scope and as the first link of the key chain.
            var shortDate = date.Substring(0, 8);
            Assert.Equal("KEYID/" + shortDate + "/default/sdk/kg_request", Part("Credential"));
            Assert.Equal("cHc", ctx.Request.Headers["X-Kg-Password"]);
            var signed = Part("SignedHeaders").Split(';');
            Assert.Contains("x-kg-username", signed);
            // Canonical headers are lowercase name, colon and trimmed value, one per line, in the
            // order SignedHeaders lists them, so a change in order changes the signature.
            var canonicalHeaders = string.Join("\n", signed.Select(h => h + ":" + ctx.Request.Headers[h].Trim()));
            // Method, path, an empty query line, headers, the signed-header list and the hex
            // SHA-256 of the body, joined by newlines.
            var canonical = "POST\n/app/parent\n\n" + canonicalHeaders + "\n" + Part("SignedHeaders") + "\n" + Hex(SHA256.HashData(Encoding.UTF8.GetBytes(body)));
            // The chain starts from "KG" prefixed to the client secret and is then keyed through
            // the short date, "default", "sdk" and "kg_request".
            var key = Hmac(Hmac(Hmac(Hmac(Encoding.UTF8.GetBytes("KGSECRET"), shortDate), "default"), "sdk"), "kg_request");
            var toSign = "KG-HMAC-SHA256\n" + date + "\n" + shortDate + "/default/sdk/kg_request\n" + Hex(SHA256.HashData(Encoding.UTF8.GetBytes(canonical)));
            Assert.Equal(Hex(Hmac(key, toSign)), Part("Signature"));
        }

        [Fact]
        public void Limit_json_carries_the_interval_code_and_reads_but_never_writes_the_id()
        {
            var id = Guid.NewGuid();
            var limit = JsonConvert.DeserializeObject<Limit>("{\"id\":\"" + id + "\",\"amount\":7.5,\"balance\":2,\"currencyCode\":\"CAD\",\"interval\":\"M\",\"reset\":86400}");
            Assert.Equal(id, limit.Id);
            // Assert.Same shows that the code "M" maps to the shared Monthly instance and not to a
            // new object.
            Assert.Same(ResetInterval.Monthly, limit.Interval);
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), limit.ResetDate);
            var json = JsonConvert.SerializeObject(new Limit(5, "USD", ResetInterval.Daily));
            Assert.Contains("\"interval\":\"D\"", json);
            // The id is read on deserialisation but left out when a Limit is written.
            Assert.DoesNotContain("\"id\"", json);
            // The full name "Weekly" is accepted on read as well as the one-letter code.
            Assert.Same(ResetInterval.Weekly, JsonConvert.DeserializeObject<Limit>("{\"interval\":\"Weekly\"}").Interval);
        }

        [Fact]
        public void ResetInterval_casts_follow_index_name_and_code()
        {
            // Integer casts go by index, so 2 yields Daily.
            Assert.Same(ResetInterval.Daily, (ResetInterval)2);
            Assert.Same(ResetInterval.Monthly, (ResetInterval)ResetIntervalIndex.Monthly);
            Assert.Equal(ResetIntervalIndex.Weekly, (ResetIntervalIndex)ResetInterval.Weekly);
            // An unknown name and an out-of-range index both fail with InvalidCastException rather
            // than returning null.
            Assert.Throws<InvalidCastException>(() => (ResetInterval)"Yearly");
            Assert.Throws<InvalidCastException>(() => (ResetInterval)3);
        }

        [Fact]
        public void Validation_checks_email_shape_and_password_length()
        {
            Assert.True(Validation.IsEmail("pat.parent@example.com"));
            Assert.False(Validation.IsEmail("pat@"));
            // An address with two dots in a row is rejected even though it has an @ and a domain.
            Assert.False(Validation.IsEmail("pat..x@example.com"));
            Assert.True(Validation.IsPassword("secret"));
            // Five characters fail and six pass, so the minimum length is six; null fails rather
            // than throwing.
            Assert.False(Validation.IsPassword("five5"));
            Assert.False(Validation.IsPassword(null));
        }
    }
}
