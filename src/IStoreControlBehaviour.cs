/*
 * A store screen that shows one of its Sections at a time. It opens on the section index left in
 * temporary storage under StoreLoadSection.
 */
using DaldeVel.Manager;
using UnityEngine;

public class IStoreControlBehaviour : MonoBehaviour
{
    public GameObject[] Sections;

    void Start()
    {
        // The section asked for by whoever opened the store is used once.
        if (DaldeVelLoadSaveManager.Singleton.ContainsTemp("StoreLoadSection"))
        {
            LoadSection(DaldeVelLoadSaveManager.Singleton.GetTempElement<int>("StoreLoadSection"));
            DaldeVelLoadSaveManager.Singleton.RemoveTempKey("StoreLoadSection");
        }
    }

    public void LoadSection(int index)
    {
        for (int i = 0; i < Sections.Length; i++)
        {
            // An index outside the array hides every section.
            Sections[i].SetActive(i == index);
        }
    }
}
