/*
 * Stores any object that XmlSerializer can handle as an XML string in Unity's PlayerPrefs under a
 * key chosen by the caller, and reads it back or deletes it by the same key. A key must be saved
 * and loaded with the same type T, because the stored text is deserialized as T.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class LJStateStorage
{
    public LJStateStorage()
    {
    }

    public static T LoadData<T>( string key )
    {
        if ( PlayerPrefs.HasKey( key ) )
        {
            XmlSerializer serializer = new XmlSerializer( typeof( T ) );
            StringReader stringReader = new StringReader( PlayerPrefs.GetString( key ) );
            XmlReaderSettings settings = new XmlReaderSettings();
            // With no resolver, any external DTDs or entities that the stored text refers to are
            // not fetched.
            settings.XmlResolver = null;
            using ( XmlReader xmlReader = XmlReader.Create( stringReader, settings ) )
            {
                return (T)serializer.Deserialize( xmlReader );
            }
        }
        else
        {
            return default(T);
        }
    }

    public static void SaveData<T>( string key, T source )
    {
        XmlSerializer serializer = new XmlSerializer( typeof( T ) );
        StringWriter stringWriter = new StringWriter();
        serializer.Serialize( stringWriter, source );
        PlayerPrefs.SetString( key, stringWriter.ToString() );
    }

    public static void ClearData( string key )
    {
        PlayerPrefs.DeleteKey( key );
    }
}
