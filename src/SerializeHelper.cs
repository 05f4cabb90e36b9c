/*
 * Writes an object to a file with DataContractSerializer and reads it back as T, so T must match
 * the type that was written.
 */
using System.IO;
using System.Runtime.Serialization;

namespace DataToPdf.Utils
{
    public class SerializeHelper
    {
        public static void Serialize(string fileName, object obj)
        {
            // A null obj is written using the object type.
            DataContractSerializer bf = new DataContractSerializer(obj == null ? typeof(object) : obj.GetType());// 建立序列化物件.
            using Stream fStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
            bf.WriteObject(fStream, obj); // 序列化
            fStream.Close();
        }

        public static T UnSerialize<T>(string fileName)
        {
            DataContractSerializer bf = new DataContractSerializer(typeof(T));//建立序列化物件
            using Stream fStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            // The cast throws if the stored data is not a T.
            T obj = (T)bf.ReadObject(fStream);//反序列化
            fStream.Close();
            return obj;
        }
    }
}
