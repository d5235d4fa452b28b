/*
 * Loads the single-player save list from Saves.data under the persistent data path and shows it as
 * one SaveSlotSP row per save inside a scroll-view content. Start reads the file and builds the
 * rows. OnLevelWasLoaded rebuilds the rows each time the LOGIN scene loads, using the container
 * already in memory without rereading the file.
 */
using System.IO;
using UnityEngine;
using DalvoMex.Utilities.Unity.Singleton;
using System;
using System.Xml.Serialization;
using Object = UnityEngine.Object;

public class SaveGameHandlerSP : SingletonSP<SaveGameHandlerSP>
{
    public SaveContainer saves;
    public Transform RankingScrollRectContent;
    public GameObject saveSlot;

    private void Start()
    {
        try
        {
            // Any exception from SaveContainer.Load, such as a missing or unreadable file, falls
            // back to an empty container.
            saves = SaveContainer.Load(Path.Combine(Application.persistentDataPath, "Saves.data"));
        }
        catch
        {
            saves = new SaveContainer();
        }
        try
        {
            // Destroy is deferred to the end of the frame, so the old rows stay in the hierarchy
            // while this loop enumerates them.
            foreach (Transform child in RankingScrollRectContent)
            {
                GameObject.Destroy(child.gameObject);
            }
            // Walks the array from the last entry down to index 0 and appends each row. With three
            // saves, the rows read 2, 1, 0 from top to bottom.
            for (int i = saves.XmlSaveDatas.Length - 1; i != -1; i--)
            {
                GameObject go = Object.Instantiate(saveSlot, Vector3.zero, Quaternion.identity);
                go.transform.SetParent(RankingScrollRectContent.transform);
                go.transform.SetAsLastSibling();
                go.GetComponent<SaveSlotSP>().xsd = saves.XmlSaveDatas[i];
                go.GetComponent<SaveSlotSP>().Feed();
            }
        }
        catch
        {

        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName == "LOGIN")
        {
            foreach (Transform child in RankingScrollRectContent)
            {
                GameObject.Destroy(child.gameObject);
            }
            for (int i = saves.XmlSaveDatas.Length - 1; i != -1; i--)
            {
                GameObject go = Object.Instantiate(saveSlot, Vector3.zero, Quaternion.identity);
                go.transform.SetParent(RankingScrollRectContent.transform);
                go.transform.SetAsLastSibling();
                go.GetComponent<SaveSlotSP>().xsd = saves.XmlSaveDatas[i];
                go.GetComponent<SaveSlotSP>().Feed();
            }
        }
    }
}
