/*
 * Loads a table class T from XML, where T names itself as the type argument so that Load can
 * return the concrete type. Local builds read the file as it is. Other builds read gzip-compressed
 * bytes and decompress them into memory before deserializing.
 */
using System.IO;
using System.Xml.Serialization;
using Marlboro.Xml;

public abstract class XmlContainer<T> where T : XmlContainer<T>
{
    protected XmlContainer()
    {
    }

    public static T Load(string filenameWithoutPath, bool localBuild)
    {
        T returnData = null;
        Stream stream = null;

        try
        {
            ContainerLoader xLoader = ContainerLoader.instance;
            // ContainerLoader resolves the full path, which depends on localBuild.
            string filename = ContainerLoader.GetTablePathName(filenameWithoutPath, localBuild);

            if (localBuild)
            {
                stream = new FileStream(filename, FileMode.Open);
            }
            else
            {
                byte[] compressedBytes = File.ReadAllBytes(filename);
                byte[] content         = XmlUtil.DecompressGZip(compressedBytes);
                stream                 = new MemoryStream(content);
            }

            XmlSerializer serializer  = new XmlSerializer(typeof(T));
            returnData                = (T)serializer.Deserialize(stream);
        }
        finally
        {
            if (stream != null) {
                stream.Close();
            }
        }

        return returnData;
    }
}
