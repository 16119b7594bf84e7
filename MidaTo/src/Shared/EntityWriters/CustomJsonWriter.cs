/*
 * Emits JSON text token by token into a caller-supplied StringBuilder, keeping just enough state
 * to place commas, indentation and quotes. Callers drive it in order: StartObject or StartArray,
 * then WritePropertyName followed by one value or nested container, then the matching End call.
 * The last token decides whether a comma is needed, and the depth sets the tab count when Indent
 * is on. A pending-name flag makes a second name or a closing bracket throw until a value arrives.
 * Strings pass through a small escape table, and float and double use en-US formatting.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

namespace MidaTo.Shared.EntityWriters
{
    public class CustomJsonWriter : IDisposable
    {
        /// <summary>
        /// Starts as None, so the very first token gets no comma and no leading newline.
        /// </summary>
        private TokenType lastToken;
        private int treeDepth;
        private bool indent;
        /// <summary>
        /// Set by WritePropertyName and cleared by any value, by WriteNull or by a nested Start
        /// call.
        /// </summary>
        private bool expectingValue;

        /// <summary>
        /// Only these characters are escaped, and a single quote is kept as it is. Other control
        /// characters are copied through as they are.
        /// </summary>
        private Dictionary<char, string> escapes = new Dictionary<char, string>();
        /// <summary>
        /// Fixed to en-US so float and double always use '.' as the decimal separator: 1.5 is
        /// written "1.5" even where the user's culture writes "1,5".
        /// </summary>
        protected IFormatProvider culture = new CultureInfo("en-US");

        public CustomJsonWriter()
        {
            if (escapes == null)
                escapes = new Dictionary<char, string>();

            if (escapes.Count > 0)
                escapes.Clear();

            escapes.Add('\t', "\\t");
            escapes.Add('\n', "\\n");
            escapes.Add('\r', "\\r");
            escapes.Add('\f', "\\f");
            escapes.Add('\b', "\\b");
            escapes.Add('\\', "\\\\");
            escapes.Add('\u0085', "\\u0085");   // Next Line
            escapes.Add('\u2028', "\\u2028");   // Line Separator
            escapes.Add('\u2029', "\\u2029");   // Paragraph Separator
            escapes.Add('\'', "'");
            escapes.Add('\"', "\\\"");
        }

        public bool Indent
        {
            get { return this.indent; }
            set { this.indent = value; }
        }

        public static string WriteJson(ref Dictionary<string, string> dictionary)
        {
            var result = string.Empty;
            var builder = new StringBuilder();

            return result;
        }

        public void StartObject(ref StringBuilder sb)
        {
            // A comma is needed only after a completed item, so a second object in an array gives
            // "{…},{…}". After a start bracket or a property name, none is written.
            if (this.lastToken == TokenType.EndArray || this.lastToken == TokenType.EndObject || this.lastToken == TokenType.Value)
            {
                sb.Append(",");
            }

            this.expectingValue = false;

            // With indenting, each opening bracket goes on its own line at the current depth,
            // except the first token of the output.
            if (this.indent && !this.lastToken.Equals(TokenType.None))
                sb.AppendLine();

            if (this.indent)
                for (int i = 0; i < this.treeDepth; i++)
                    sb.Append("\t");

            sb.Append("{");

            this.lastToken = TokenType.StartObject;
            // Depth rises after the bracket so the contents indent one tab deeper.
            this.treeDepth++;
        }

        public void EndObject(ref StringBuilder sb)
        {
            // Closing while a name still waits for its value would leave that name without one, so
            // the call throws instead.
            if (this.expectingValue)
            {
                throw new InvalidOperationException("WritePropertyName has been called however no value has been specified");
            }

            // Decrementing first lines the closing brace up with its opening one.
            this.treeDepth--;

            if (this.indent)
            {
                sb.AppendLine();

                for (int i = 0; i < this.treeDepth; i++)
                    sb.Append("\t");
            }

            sb.Append("}");

            this.lastToken = TokenType.EndObject;
        }

        public void StartArray(ref StringBuilder sb)
        {
            if (this.lastToken == TokenType.EndArray || this.lastToken == TokenType.EndObject || this.lastToken == TokenType.Value)
            {
                sb.Append(",");
            }

            this.expectingValue = false;

            if (this.indent && !this.lastToken.Equals(TokenType.None))
                sb.AppendLine();

            if (this.indent)
                for (int i = 0; i < this.treeDepth; i++)
                    sb.Append("\t");

            sb.Append("[");

            this.lastToken = TokenType.StartArray;
            this.treeDepth++;
        }

        public void EndArray(ref StringBuilder sb)
        {
            if (this.expectingValue)
            {
                throw new InvalidOperationException("WritePropertyName has been called however no value has been specified");
            }

            this.treeDepth--;

            if (this.indent)
            {
                sb.AppendLine();

                for (int i = 0; i < this.treeDepth; i++)
                    sb.Append("\t");
            }

            sb.Append("]");

            this.lastToken = TokenType.EndArray;
        }

        public void WritePropertyName(ref StringBuilder sb, string propertyName)
        {
            if (this.expectingValue)
            {
                // Two names in a row would also leave the first without a value.
                throw new InvalidOperationException("WritePropertyName has been called however no value has been specified");
            }

            this.expectingValue = true;

            // A comma goes before a name after any completed value or container, and none goes
            // directly after StartObject, giving {"a":1,"b":2}.
            if (this.lastToken == TokenType.Value || this.lastToken == TokenType.EndArray || this.lastToken == TokenType.EndObject)
            {
                sb.Append(",");
            }

            this.lastToken = TokenType.PropertyName;

            if (this.indent)
            {
                sb.AppendLine();

                for (int i = 0; i < this.treeDepth; i++)
                    sb.Append("\t");
            }

            sb.Append("\"");
            // The name is written as given, without the escaping applied to string values.
            sb.Append(propertyName);
            sb.Append("\"");
            sb.Append(":");
        }

        public void WriteValue(ref StringBuilder sb, string value)
        {
            // A comma is added here only after a previous value, which covers a run of plain
            // values inside an array. After a name, the value follows the colon directly.
            if (this.lastToken == TokenType.Value)
            {
                sb.Append(",");

                if (this.indent)
                {
                    sb.AppendLine();

                    for (int i = 0; i < this.treeDepth; i++)
                        sb.Append("\t");
                }
            }

            this.expectingValue = false;
            this.lastToken = TokenType.Value;
            sb.Append("\"");
            // A null string is written as "" rather than null; WriteNull is the way to emit JSON
            // null.
            sb.Append(value == null ? string.Empty : TransformString(ref value));
            sb.Append("\"");
        }

        private string TransformString(ref string value)
        {
            string result = string.Empty;

            // Each character is looked up in the escape table and replaced or copied, so a"b
            // becomes a\"b. The result grows by string concatenation.
            for (int i = 0; i < value.Length; i++)
            {
                char character = value[i];

                string replacement = string.Empty;

                if (escapes.TryGetValue(character, out replacement))
                {
                    result += replacement;
                    continue;
                }

                result += character.ToString();
            }

            return result;
        }

        public void WriteValue(ref StringBuilder sb, int value)
        {
            if (this.lastToken == TokenType.Value)
            {
                sb.Append(",");

                if (this.indent)
                {
                    sb.AppendLine();

                    for (int i = 0; i < this.treeDepth; i++)
                        sb.Append("\t");
                }
            }

            this.expectingValue = false;
            this.lastToken = TokenType.Value;
            sb.Append(value);
        }

        public void WriteValue(ref StringBuilder sb, float value)
        {
            if (this.lastToken == TokenType.Value)
            {
                sb.Append(",");

                if (this.indent)
                {
                    sb.AppendLine();

                    for (int i = 0; i < this.treeDepth; i++)
                        sb.Append("\t");
                }
            }

            this.expectingValue = false;
            this.lastToken = TokenType.Value;
            sb.Append(value.ToString(culture));
        }

        public void WriteValue(ref StringBuilder sb, double value)
        {
            if (this.lastToken == TokenType.Value)
            {
                sb.Append(",");

                if (this.indent)
                {
                    sb.AppendLine();

                    for (int i = 0; i < this.treeDepth; i++)
                        sb.Append("\t");
                }
            }

            this.expectingValue = false;
            this.lastToken = TokenType.Value;
            sb.Append(value.ToString(culture));
        }

        public void WriteValue(ref StringBuilder sb, char value)
        {
            if (this.lastToken == TokenType.Value)
            {
                sb.Append(",");

                if (this.indent)
                {
                    sb.AppendLine();

                    for (int i = 0; i < this.treeDepth; i++)
                        sb.Append("\t");
                }
            }

            this.expectingValue = false;
            this.lastToken = TokenType.Value;
            // A char is written as a quoted, escaped string.
            string text = value.ToString();
            sb.Append("\"" + TransformString(ref text) + "\"");
        }

        public void WriteValue(ref StringBuilder sb, bool value)
        {
            if (this.lastToken == TokenType.Value)
            {
                sb.Append(",");

                if (this.indent)
                {
                    sb.AppendLine();

                    for (int i = 0; i < this.treeDepth; i++)
                        sb.Append("\t");
                }
            }

            this.expectingValue = false;
            this.lastToken = TokenType.Value;
            // bool.ToString gives "True" or "False", and lower-casing turns these into the JSON
            // literals true and false.
            sb.Append(value.ToString().ToLower());
        }

        public void WriteValue(ref StringBuilder sb, DateTime value)
        {
            if (this.lastToken == TokenType.Value)
            {
                sb.Append(",");

                if (this.indent)
                {
                    sb.AppendLine();

                    for (int i = 0; i < this.treeDepth; i++)
                        sb.Append("\t");
                }
            }

            this.expectingValue = false;
            this.lastToken = TokenType.Value;
            // Written in quotes in the invariant general format, for example "01/31/2024
            // 13:05:00".
            sb.Append("\"" + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\"");
        }

        public void WriteValue(ref StringBuilder sb, TimeSpan value)
        {
            if (this.lastToken == TokenType.Value)
            {
                sb.Append(",");

                if (this.indent)
                {
                    sb.AppendLine();

                    for (int i = 0; i < this.treeDepth; i++)
                        sb.Append("\t");
                }
            }

            this.expectingValue = false;
            this.lastToken = TokenType.Value;
            // The value is quoted in the constant format: 1 h 30 min gives "01:30:00", and 1 day 2
            // h gives "1.02:00:00".
            sb.Append("\"" + value.ToString("c") + "\"");
        }

        /// <summary>
        /// No comma or indentation is written, so this fits only right after WritePropertyName.
        /// Setting lastToken to Value still gives the next name its comma.
        /// </summary>
        public void WriteNull(ref StringBuilder sb)
        {
            this.expectingValue = false;
            this.lastToken = TokenType.Value;
            sb.Append("null");
        }

        /// <summary>
        /// No resources are held, so disposing does nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
