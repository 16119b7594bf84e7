// Stand-in for the Android platform (Xamarin.Android binding): java.security.MessageDigest, over
// System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using Android.Runtime;

namespace Java.Security
{
    /// <summary>
    /// A message digest (hash) algorithm.
    /// </summary>
    [Register("java/security/MessageDigest", DoNotGenerateAcw = true)]
    public abstract partial class MessageDigest : Java.Lang.Object
    {
        /// <summary>
        /// The digest named <paramref name="algorithm"/> ("SHA1", "SHA-1", "SHA-256", "MD5").
        /// </summary>
        public static MessageDigest GetInstance(string algorithm)
        {
            switch ((algorithm ?? string.Empty).ToUpperInvariant())
            {
                case "SHA":
                case "SHA1":
                case "SHA-1":
                    return new Hashing(SHA1.Create());
                case "SHA256":
                case "SHA-256":
                    return new Hashing(SHA256.Create());
                case "MD5":
                    return new Hashing(MD5.Create());
            }
            throw new NoSuchAlgorithmException(algorithm + " MessageDigest not available");
        }

        /// <summary>The digest of <paramref name="input"/>.</summary>
        public abstract byte[] Digest(byte[] input);

        sealed class Hashing : MessageDigest
        {
            readonly HashAlgorithm algorithm;

            public Hashing(HashAlgorithm algorithm)
            {
                this.algorithm = algorithm;
            }

            public override byte[] Digest(byte[] input)
            {
                return algorithm.ComputeHash(input);
            }
        }
    }

    /// <summary>
    /// <c>java.security.NoSuchAlgorithmException</c>.
    /// </summary>
    [Register("java/security/NoSuchAlgorithmException", DoNotGenerateAcw = true)]
    public partial class NoSuchAlgorithmException : Java.Lang.Exception
    {
        /// <summary>An exception with <paramref name="message"/>.</summary>
        public NoSuchAlgorithmException(string message) : base(message) { }
    }
}
