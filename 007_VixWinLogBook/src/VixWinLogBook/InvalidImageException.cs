/*
 * An exception that carries the file name of the image it concerns. GetObjectData and the
 * serialization constructor both use the key "Image Filename", so they must keep the same key to
 * round-trip the name. The file name is appended to Message on its own line.
 */
using System;
using System.Runtime.Serialization;

namespace VixWinLogBook
{
	/// <summary>
	/// Summary description for InvalidImageException.
	/// </summary>
	[Serializable]
	public class InvalidImageException : ApplicationException, ISerializable
	{
		/// <summary>
		/// Starts empty, so Message still has an "Image Filename:" line when no name was given.
		/// </summary>
		private string m_imageFilename ="";

		public InvalidImageException()
			: base()
		{
		}

		public InvalidImageException(string message)
            : base(message)
		{
		}

        public InvalidImageException(string message, Exception inner)
            :base(message,inner)
        {
        }

        public InvalidImageException(string message, string imageFilename)
			: base(message)
		{
			this.ImageFilename = imageFilename;
		}

        public InvalidImageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_imageFilename = info.GetString("Image Filename");
        }

        public string ImageFilename
        {
            get { return m_imageFilename; }
            set { m_imageFilename = value; }
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            
            //serialize the image filename
            info.AddValue("Image Filename", m_imageFilename);
        }

        public override string Message
        {
            get
            {
                // For example, the message "Bad header" with the file name "img01" produces "Bad
                // header", a newline, and then "Image Filename: img01".
                string body = String.Format("Image Filename: {0}", m_imageFilename);

                return base.Message + Environment.NewLine + body;
            }
        }
     }
}
