/*
 * Gives each entity writer its own JSON writer and builder, which Write fills; Dispose releases
 * the writer and drops the builder.
 */
using System;
using System.Text;

namespace MidaTo.Shared.EntityWriters
{
	public abstract class EntityWriterBase : IDisposable
	{
		protected CustomJsonWriter writer;
		protected StringBuilder sb;

		public EntityWriterBase()
		{
			writer = new CustomJsonWriter();
			sb = new StringBuilder();
		}

		public abstract string Write(ref StringBuilder stringBuilder);

		public void Dispose()
		{
			writer.Dispose();
			sb.Clear();
			sb = null;
		}
	}
}
