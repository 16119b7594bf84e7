// Stand-in for the Android platform (Xamarin.Android binding): Android.Net.Uri, with android.net.Uri's lenient
// parsing: scheme, scheme-specific part, authority, path, query and fragment.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Net
{
    /// <summary>
    /// An immutable URI reference.
    /// </summary>
    public abstract partial class Uri : Java.Lang.Object, Android.OS.IParcelable, IComparable
    {
        /// <summary>Creates a URI.</summary>
        internal Uri()
        {
        }

        /// <summary>The empty URI.</summary>
        public static Uri Empty { get; } = new StringUri(string.Empty);

        /// <summary>The scheme, or null for a relative reference.</summary>
        public abstract string Scheme { get; }

        /// <summary>The decoded part between the scheme and the fragment.</summary>
        public abstract string SchemeSpecificPart { get; }

        /// <summary>The encoded part between the scheme and the fragment.</summary>
        public abstract string EncodedSchemeSpecificPart { get; }

        /// <summary>The decoded authority, or null.</summary>
        public abstract string Authority { get; }

        /// <summary>The encoded authority, or null.</summary>
        public abstract string EncodedAuthority { get; }

        /// <summary>The decoded path, or null.</summary>
        public abstract string Path { get; }

        /// <summary>The encoded path, or null.</summary>
        public abstract string EncodedPath { get; }

        /// <summary>The decoded query, or null.</summary>
        public abstract string Query { get; }

        /// <summary>The encoded query, or null.</summary>
        public abstract string EncodedQuery { get; }

        /// <summary>The decoded fragment, or null.</summary>
        public abstract string Fragment { get; }

        /// <summary>The host of the authority, or null.</summary>
        public abstract string Host { get; }

        /// <summary>The port of the authority, or -1.</summary>
        public abstract int Port { get; }

        /// <summary>The decoded path segments.</summary>
        public abstract IList<string> PathSegments { get; }

        /// <summary>Whether the scheme-specific part starts with a slash.</summary>
        public abstract bool IsHierarchical { get; }

        /// <summary>The last decoded path segment, or null.</summary>
        public string LastPathSegment => PathSegments.Count == 0 ? null : PathSegments[PathSegments.Count - 1];

        /// <summary>The decoded values of a query parameter.</summary>
        public IList<string> GetQueryParameters(string key)
        {
            var values = new List<string>();
            string query = EncodedQuery;
            // An opaque URI such as mailto:x?y leaves the query null here, so this stub gives an
            // empty list for it, where Android throws UnsupportedOperationException; a null key
            // likewise just matches nothing here instead of throwing NullPointerException.
            if (query == null)
            {
                return values;
            }
            foreach (string pair in query.Split('&'))
            {
                int eq = pair.IndexOf('=');
                string name = Decode(eq < 0 ? pair : pair.Substring(0, eq));
                if (name == key)
                {
                    values.Add(eq < 0 ? string.Empty : Decode(pair.Substring(eq + 1).Replace('+', ' ')));
                }
            }
            return values;
        }

        /// <summary>Parses a URI string; never fails.</summary>
        public static Uri Parse(string uriString)
        {
            if (uriString == null)
            {
                throw new ArgumentNullException(nameof(uriString));
            }
            return new StringUri(uriString);
        }

        /// <summary><paramref name="baseUri"/> with an encoded path segment added.</summary>
        public static Uri WithAppendedPath(Uri baseUri, string pathSegment)
        {
            string text = baseUri.ToString();
            if (!text.EndsWith("/", StringComparison.Ordinal))
            {
                text += "/";
            }
            // The segment is percent-encoded here, so "a/b" is added as "a%2Fb", while Android
            // takes it as already encoded; it is also added after any query or fragment of the
            // base, where Android puts it at the end of the path.
            return new StringUri(text + Encode(pathSegment));
        }

        /// <summary>Percent-encodes every character outside the unreserved set.</summary>
        public static string Encode(string s)
        {
            return Encode(s, null);
        }

        /// <summary>Percent-encodes every character outside the unreserved set and <paramref name="allow"/>.</summary>
        public static string Encode(string s, string allow)
        {
            if (s == null)
            {
                return null;
            }
            var sb = new System.Text.StringBuilder();
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                bool unreserved = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "_-!.~'()*".IndexOf(c) >= 0;
                if (b < 0x80 && (unreserved || (allow != null && allow.IndexOf(c) >= 0)))
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append('%').Append(b.ToString("X2"));
                }
            }
            return sb.ToString();
        }

        /// <summary>Decodes percent escapes.</summary>
        public static string Decode(string s)
        {
            if (s == null)
            {
                return null;
            }
            try
            {
                return System.Uri.UnescapeDataString(s);
            }
            catch (UriFormatException)
            {
                return s;
            }
        }

        /// <inheritdoc/>
        public int DescribeContents()
        {
            return 0;
        }

        /// <inheritdoc/>
        public void WriteToParcel(Android.OS.Parcel dest, Android.OS.ParcelableWriteFlags flags)
        {
            // Only the string is written in this stub, while Android writes an int for the kind of
            // URI before it.
            dest.WriteString(ToString());
        }

        /// <inheritdoc/>
        public int CompareTo(object obj)
        {
            return string.CompareOrdinal(ToString(), obj?.ToString());
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is Uri other && other.ToString() == ToString();
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// A URI kept as its string, split into parts on first use.
        /// </summary>
        private sealed class StringUri : Uri
        {
            private readonly string text;
            private readonly string scheme;
            private readonly string ssp;
            private readonly string fragment;
            private readonly string authority;
            private readonly string path;
            private readonly string query;
            private readonly bool hierarchical;

            public StringUri(string text)
            {
                this.text = text;
                int colon = text.IndexOf(':');
                int firstDelimiter = text.IndexOfAny(new[] { '/', '?', '#' });
                bool hasScheme = colon > 0 && (firstDelimiter < 0 || colon < firstDelimiter);
                scheme = hasScheme ? text.Substring(0, colon) : null;
                string rest = hasScheme ? text.Substring(colon + 1) : text;
                int hash = rest.IndexOf('#');
                if (hash >= 0)
                {
                    fragment = rest.Substring(hash + 1);
                    rest = rest.Substring(0, hash);
                }
                ssp = rest;
                hierarchical = !hasScheme || rest.StartsWith("/", StringComparison.Ordinal);
                if (!hierarchical)
                {
                    return;
                }
                int q = rest.IndexOf('?');
                if (q >= 0)
                {
                    query = rest.Substring(q + 1);
                    rest = rest.Substring(0, q);
                }
                if (rest.StartsWith("//", StringComparison.Ordinal))
                {
                    int slash = rest.IndexOf('/', 2);
                    authority = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                    rest = slash < 0 ? string.Empty : rest.Substring(slash);
                }
                path = rest;
            }

            public override string Scheme => scheme;

            public override string SchemeSpecificPart => Decode(ssp);

            public override string EncodedSchemeSpecificPart => ssp;

            public override string Authority => Decode(authority);

            public override string EncodedAuthority => authority;

            public override string Path => Decode(path);

            public override string EncodedPath => path;

            public override string Query => Decode(query);

            public override string EncodedQuery => query;

            public override string Fragment => Decode(fragment);

            public override bool IsHierarchical => hierarchical;

            public override string Host
            {
                get
                {
                    if (authority == null)
                    {
                        return null;
                    }
                    string host = authority;
                    int at = host.LastIndexOf('@');
                    if (at >= 0)
                    {
                        host = host.Substring(at + 1);
                    }
                    int portColon = host.LastIndexOf(':');
                    if (portColon >= 0 && !host.EndsWith("]", StringComparison.Ordinal))
                    {
                        host = host.Substring(0, portColon);
                    }
                    return Decode(host);
                }
            }

            public override int Port
            {
                get
                {
                    if (authority == null)
                    {
                        return -1;
                    }
                    int at = authority.LastIndexOf('@');
                    string hostPort = at >= 0 ? authority.Substring(at + 1) : authority;
                    int portColon = hostPort.LastIndexOf(':');
                    if (portColon >= 0 && int.TryParse(hostPort.Substring(portColon + 1), out int port))
                    {
                        return port;
                    }
                    return -1;
                }
            }

            public override IList<string> PathSegments
            {
                get
                {
                    if (string.IsNullOrEmpty(path))
                    {
                        return new List<string>();
                    }
                    return path.Split('/').Where(s => s.Length > 0).Select(Decode).ToList();
                }
            }

            public override string ToString() => text;
        }
    }
}
