// Stand-in for the maker's framework (GALREVAN.Framework.Common.Token): signed tokens. The JSON of the token
// object is signed with HMAC-SHA256 under a key the host gives; a forged, broken or expired token is refused.
using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GALREVAN.Framework.Common.Token
{
    public class TokenObject<T>
    {
        public Guid? ObjectId { get; set; }
        public DateTime DateTimeExpired { get; set; }
        public T TokenContent { get; set; }
    }

    public interface ITokenProvider
    {
        string CreateToken<T>(TokenObject<T> tokenObject);
        T GetTokenContent<T>(string token);
    }

    public class TokenException : Exception
    {
        public TokenException(string message) : base(message)
        {
        }
    }

    public class TokenProvider : ITokenProvider
    {
        private readonly byte[] _key;

        public TokenProvider(string key)
        {
            _key = Encoding.UTF8.GetBytes(key);
        }

        public string CreateToken<T>(TokenObject<T> tokenObject)
        {
            var payload = JsonSerializer.SerializeToUtf8Bytes(tokenObject);
            return Base64Url.EncodeToString(payload) + "." + Base64Url.EncodeToString(HMACSHA256.HashData(_key, payload));
        }

        public T GetTokenContent<T>(string token)
        {
            var parts = (token ?? string.Empty).Split('.');
            if (parts.Length != 2 || !Base64Url.IsValid(parts[0]) || !Base64Url.IsValid(parts[1]))
            {
                throw new TokenException("InvalidToken");
            }

            var payload = Base64Url.DecodeFromChars(parts[0]);
            if (!CryptographicOperations.FixedTimeEquals(Base64Url.DecodeFromChars(parts[1]), HMACSHA256.HashData(_key, payload)))
            {
                throw new TokenException("InvalidToken");
            }

            var tokenObject = JsonSerializer.Deserialize<TokenObject<T>>(payload);
            if (tokenObject.DateTimeExpired < DateTime.Now)
            {
                throw new TokenException("TokenExpired");
            }

            return tokenObject.TokenContent;
        }
    }
}
