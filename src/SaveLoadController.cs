/*
 * Saves, loads and deletes a single GameData object with BinaryFormatter in one file under
 * Application.persistentDataPath. Loading resolves every serialized type through GameDataBinder,
 * which admits only the game's own assembly, primitives, enums, string, decimal, DateTime and
 * generic collections of those. A missing file and a failed read both yield null, so callers must
 * handle null.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveLoadController : MonoBehaviour
{
    
    public static string saveFileName = "DraroNorInteractive.hyp";

    public static void SaveData(GameData gameData)
    {
        if (gameData == null)
        {
            Debug.LogError("There is no Game Data to save!");
            return;
        }
        string destination = Application.persistentDataPath + "/" + saveFileName;
        if (File.Exists(destination))
        {
            File.Delete(destination);
        }

        BinaryFormatter binaryFormatter = new BinaryFormatter();
        FileStream file = File.Open(destination, FileMode.Create);
        binaryFormatter.Serialize(file, gameData);
        file.Close();
    }

    public static GameData LoadData()
    {
        
        string destination = Application.persistentDataPath + "/" + saveFileName;
        if (File.Exists(destination))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new GameDataBinder();
            FileStream file = File.Open(destination, FileMode.Open);
            GameData data;

            try
            {
                // A type the binder rejects throws inside Deserialize and lands here too, so a bad
                // file is logged and yields null instead of throwing.
                data = (GameData)binaryFormatter.Deserialize(file);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                file.Close();
                return null;
            }

            file.Close();
            return data;
        }
        else
        {
            Debug.Log("There is no saved file");
            return null;
        }
    }

    public static void RemoveGameData()
    {
        string destination = Application.persistentDataPath + "/" + saveFileName;
        if (File.Exists(destination))
        {
            File.Delete(destination);
            Debug.Log("Save Data Deleted.");
        }

        else
        {
            Debug.Log("there is no gamedata.");
        }
    }

    private sealed class GameDataBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Resolved with its assembly name; an unknown type and a disallowed one both throw
            // SerializationException.
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
            return type;
        }

        private static bool IsAllowed(System.Type type)
        {
            // Arrays are judged by their element type; for generics every type argument must pass
            // as well as the type itself.
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                foreach (System.Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
            }
            // List<int> passes, as int is primitive and List is in System.Collections.Generic;
            // Dictionary<string, Action> fails because Action is neither.
            return type.Assembly == typeof(GameData).Assembly
                   || type.IsPrimitive || type.IsEnum
                   || type == typeof(string) || type == typeof(decimal) || type == typeof(System.DateTime)
                   || (type.Namespace == "System.Collections.Generic" && !typeof(System.Delegate).IsAssignableFrom(type));
        }
    }

}
