/*
 * Server response that also carries raw bytes in ByteContent, beside the inherited text content
 * and status code.
 */
namespace MidaTo.Shared.Models
{
    public class ByteServerResponse: ServerResponse
    {

        public ByteServerResponse() 
		{
        }
       
        public byte[] ByteContent { get;  set; }

       
    }
}
