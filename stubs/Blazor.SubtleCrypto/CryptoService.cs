// Stand-in for the Blazor.SubtleCrypto package, which NuGet does not serve here.
// It encrypts for real with the key handed to it, using only SHA256 and RandomNumberGenerator,
// which work in the browser where .NET's AES does not: a SHA256 counter keystream, and a SHA256 tag
// so that a value comes back only through DecryptAsync with the same key.
using System.Security.Cryptography;
using System.Text;

namespace Blazor.SubtleCrypto
{
    public interface ICryptoService
    {
        Task<CryptoResult> EncryptAsync(string value);
        Task<string> DecryptAsync(string value);
    }

    public class CryptoResult
    {
        public string Value { get; set; } = string.Empty;
    }

    public class CryptoService : ICryptoService
    {
        private const int NonceSize = 16;
        private const int TagSize = 32;
        private readonly byte[] key;

        public CryptoService(string key)
        {
            this.key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        }

        public Task<CryptoResult> EncryptAsync(string value)
        {
            var plain = Encoding.UTF8.GetBytes(value);
            var nonce = RandomNumberGenerator.GetBytes(NonceSize);
            var result = nonce.Concat(Tag(nonce, plain)).Concat(Xor(nonce, plain)).ToArray();
            return Task.FromResult(new CryptoResult { Value = Convert.ToBase64String(result) });
        }

        public Task<string> DecryptAsync(string value)
        {
            var data = Convert.FromBase64String(value);
            if (data.Length < NonceSize + TagSize)
            {
                throw new CryptographicException("The value is not an encrypted value.");
            }
            var nonce = data[..NonceSize];
            var plain = Xor(nonce, data[(NonceSize + TagSize)..]);
            if (!CryptographicOperations.FixedTimeEquals(Tag(nonce, plain), data[NonceSize..(NonceSize + TagSize)]))
            {
                throw new CryptographicException("The value was not encrypted with this key.");
            }
            return Task.FromResult(Encoding.UTF8.GetString(plain));
        }

        private byte[] Tag(byte[] nonce, byte[] plain)
        {
            return SHA256.HashData(key.Concat(nonce).Concat(plain).ToArray());
        }

        private byte[] Xor(byte[] nonce, byte[] data)
        {
            var result = new byte[data.Length];
            var block = Array.Empty<byte>();
            for (int i = 0; i < data.Length; i++)
            {
                if (i % 32 == 0)
                {
                    block = SHA256.HashData(key.Concat(nonce).Concat(BitConverter.GetBytes(i / 32)).ToArray());
                }
                result[i] = (byte)(data[i] ^ block[i % 32]);
            }
            return result;
        }
    }
}
