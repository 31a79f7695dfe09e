/*
 * Holds the persistent best-score record and saves or loads it as XML in Unity's persistent data
 * folder. GameManager loads it at game over, updates it and saves it back.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace IxriFen.ShootyBird.Assets.Scripts
{
    [Serializable]
    public class TopScore
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor. A fresh record starts at
        /// zero, with both timestamps set to now.
        /// </summary>
        public TopScore()
        {
            Score = 0;
            GamesPlayed = 0;
            FirstPlay = DateTime.Now;
            LastPlay = DateTime.Now;
        }

        public int Score { get; set; }
        public int GamesPlayed { get; set; }
        public DateTime FirstPlay { get; set; }
        public DateTime LastPlay { get; set; }
    }

    public class DataHelper
    {
        public static void Save<T>(T data) 
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // Every type shares the single file TopScore, so saving any T overwrites the stored
            // record.
            FileStream file = File.Create(Application.persistentDataPath + "/TopScore");
            serializer.Serialize(file, data);
            file.Close();
        }

        public static T Load<T>()
        {
            T data = default(T);
            // Returns default(T), which is null for classes, when the file is absent or its XML
            // cannot be deserialized.
            if (File.Exists(Application.persistentDataPath + "/TopScore"))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                FileStream file = File.Open(Application.persistentDataPath + "/TopScore", FileMode.Open);
                try
                {
                    data = (T)serializer.Deserialize(file);
                }
                catch (InvalidOperationException)
                {
                    data = default(T);
                }
                file.Close();
            }
            return data;
        }
    }
}
