// Stand-in for the Android platform (Xamarin.Android binding): java.io.OutputStream and
// BufferedOutputStream, and the java.io exceptions. As in Xamarin.Android, a Java stream handed to
// or from managed code is a System.IO.Stream.
using System;
using System.IO;
using Android.Runtime;

namespace Java.IO
{
    /// <summary>
    /// <c>java.io.OutputStream</c>.
    /// </summary>
    [Register("java/io/OutputStream", DoNotGenerateAcw = true)]
    public abstract partial class OutputStream : Java.Lang.Object
    {
        /// <summary>Writes one byte.</summary>
        public abstract void Write(int oneByte);

        /// <summary>Writes all of <paramref name="buffer"/>.</summary>
        public virtual void Write(byte[] buffer)
        {
            Write(buffer, 0, buffer.Length);
        }

        /// <summary>Writes <paramref name="count"/> bytes of <paramref name="buffer"/> from <paramref name="offset"/>.</summary>
        public virtual void Write(byte[] buffer, int offset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Write(buffer[offset + i]);
            }
        }

        /// <summary>Writes out what is buffered.</summary>
        public virtual void Flush()
        {
        }

        /// <summary>Closes the stream.</summary>
        public virtual void Close()
        {
        }
    }

    /// <summary>
    /// <c>java.io.BufferedOutputStream</c> over a managed stream.
    /// </summary>
    [Register("java/io/BufferedOutputStream", DoNotGenerateAcw = true)]
    public partial class BufferedOutputStream : OutputStream
    {
        readonly BufferedStream buffered;

        /// <summary>A buffer of 8192 bytes over <paramref name="out"/>.</summary>
        public BufferedOutputStream(Stream @out)
            : this(@out, 8192)
        {
        }

        /// <summary>A buffer of <paramref name="size"/> bytes over <paramref name="out"/>.</summary>
        public BufferedOutputStream(Stream @out, int size)
        {
            if (size <= 0)
            {
                throw new Java.Lang.IllegalArgumentException("Buffer size <= 0");
            }
            buffered = new BufferedStream(@out, size);
        }

        /// <inheritdoc/>
        public override void Write(int oneByte)
        {
            buffered.WriteByte((byte)oneByte);
        }

        /// <inheritdoc/>
        public override void Write(byte[] buffer, int offset, int count)
        {
            buffered.Write(buffer, offset, count);
        }

        /// <inheritdoc/>
        public override void Flush()
        {
            buffered.Flush();
        }

        /// <summary>Writes out what is buffered and closes the stream beneath.</summary>
        public override void Close()
        {
            buffered.Flush();
            buffered.Close();
        }
    }

    /// <summary>
    /// <c>java.io.IOException</c>.
    /// </summary>
    [Register("java/io/IOException", DoNotGenerateAcw = true)]
    public partial class IOException : Java.Lang.Exception
    {
        /// <summary>An exception without a message.</summary>
        public IOException() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public IOException(string message) : base(message) { }
    }

    /// <summary>
    /// <c>java.io.FileNotFoundException</c>.
    /// </summary>
    [Register("java/io/FileNotFoundException", DoNotGenerateAcw = true)]
    public partial class FileNotFoundException : IOException
    {
        /// <summary>An exception without a message.</summary>
        public FileNotFoundException() { }

        /// <summary>An exception with <paramref name="message"/>.</summary>
        public FileNotFoundException(string message) : base(message) { }
    }
}
