// Stand-in for the Android platform (Xamarin.Android binding): Android.Runtime.InputStreamAdapter and
// InputStreamInvoker, which turn a managed Stream into a java.io.InputStream and back, and
// java.io.InputStream itself.
using System;
using System.IO;

namespace Java.IO
{
    /// <summary>
    /// <c>java.io.InputStream</c>.
    /// </summary>
    [Android.Runtime.Register("java/io/InputStream", DoNotGenerateAcw = true)]
    public abstract partial class InputStream : Java.Lang.Object
    {
        /// <summary>Reads one byte, or -1 at the end.</summary>
        public abstract int Read();
    }
}

namespace Android.Runtime
{
    /// <summary>
    /// A Java input stream that reads a managed stream.
    /// </summary>
    public partial class InputStreamAdapter : Java.IO.InputStream
    {
        /// <summary>
        /// An adapter over <paramref name="stream"/>.
        /// </summary>
        public InputStreamAdapter(Stream stream)
        {
            BaseStream = stream;
        }

        /// <summary>The managed stream read.</summary>
        public Stream BaseStream { get; }

        /// <inheritdoc/>
        public override int Read()
        {
            return BaseStream.ReadByte();
        }

        /// <summary>A local reference to a Java stream over <paramref name="stream"/>.</summary>
        public static IntPtr ToLocalJniHandle(Stream stream)
        {
            return stream == null ? IntPtr.Zero : JNIEnv.HoldLocalRef(new InputStreamAdapter(stream));
        }
    }

    /// <summary>
    /// A managed stream that reads a Java input stream.
    /// </summary>
    public partial class InputStreamInvoker
    {
        /// <summary>
        /// The managed stream of the Java stream <paramref name="handle"/>: the stream an adapter
        /// reads, or null when there is none.
        /// </summary>
        public static Stream FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            return (PeerTable.Find(handle) as InputStreamAdapter)?.BaseStream;
        }
    }
}
