/*
 * Keeps pools of inactive clones for two prefab lists, indexed by two enums, plus name-keyed
 * caches of JSON dictionaries and Spine skeleton data. Start fills each pool with poolSize clones
 * under one new parent per prefab; get methods hand out the first pooled clone, active and reset,
 * and return methods deactivate it and put it back. An empty pool yields a fresh copy instead, and
 * returning that copy later grows the pool. The pools exist only after Start, so get and return
 * calls must come later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class GlobalObjectPool : Singleton<GlobalObjectPool>
{
    /// <summary>
    /// Each value's number is the index into objects and pooledObjects, so its order must match the
    /// prefab list; e.g. fish is 2, the third prefab.
    /// </summary>
    public enum objectsIndex
    {
        coinFly,
        diamondFly,
        fish,
        xp,
        starFire,
        firework_A,
        firework_B,
        fireworkShooter,
        firework_C,
    };

    /// <summary>
    /// Indexes objectFades and pooledObjectsFade in the same way.
    /// </summary>
    public enum objectFade
    {
        items,
    };

    [Header( "Objects prefabs" )]
    public List<GameObject> objects;
    public List<GameObject> objectFades;
    /// <summary>
    /// One list of available clones per prefab, in the same order as the prefab lists.
    /// </summary>
    List<GameObject>[] pooledObjects;
    List<GameObject>[] pooledObjectsFade;

    public int poolSize;

    public List<ObjectData> dataJsonCalled = new List<ObjectData>();
    public List<ObjectDataCreated> dataJsonCreated = new List<ObjectDataCreated>();

    #region quan ly objcreated json urlA
    /// <summary>
    /// Linear search that returns the first entry with this name, or null when none matches.
    /// </summary>
    public Dictionary<string, System.Object> GetRegion( string nameDataJson )
    {
        int count = dataJsonCreated.Count;
        for(int i = 0; i < count; ++i )
        {
            var value = dataJsonCreated[i];
            if(value.nameDataJson == nameDataJson)
            {
                return dataJsonCreated[i].data;
            }
        }
        return null;
    }

    /// <summary>
    /// The first entry wins: if the name is already present, the new data is not stored and the old
    /// data stays.
    /// </summary>
    public void AddRegion( string nameDataJson, Dictionary<string, System.Object> data )
    {
        int count = dataJsonCreated.Count;
        bool isInList = false;
        for ( int i = 0; i < count; ++i )
        {
            if ( dataJsonCreated[i].nameDataJson == nameDataJson )
            {
                isInList = true;
                break;
            }
        }

        if ( isInList == false )
        {
            dataJsonCreated.Add( new ObjectDataCreated() { data = data, nameDataJson = nameDataJson } );
        }
    }
    #endregion

    #region json called
    public SkeletonData GetData( string nameDataJson )
    {
        int indx = dataJsonCalled.FindIndex( x => x.nameDataJson == nameDataJson );
        if ( indx >= 0 )
        {
            return dataJsonCalled[indx].dataCalled;
        }

        return null;
    }

    /// <summary>
    /// Same first-wins rule as AddRegion; GetData returns null for any name never added.
    /// </summary>
    public void AddData( string nameDataJson, SkeletonData data )
    {
        int indx = dataJsonCalled.FindIndex( x => x.nameDataJson == nameDataJson );
        if ( indx < 0 )
        {
            dataJsonCalled.Add(
                new ObjectData()
                {
                    dataCalled = data,
                    nameDataJson = nameDataJson,
                } );
        }
    }
    #endregion







    protected override void OnDestroy()
    {
        Singleton<GlobalObjectPool>._instance = null;
    }
    // Use this for initialization
    void Start()
    {
        InitPoolFade();
        InitPool();
    }

    void InitPoolFade()
    {
        pooledObjectsFade = new List<GameObject>[objectFades.Count];
        for ( int i = 0; i < objectFades.Count; i++ )
        {
            pooledObjectsFade[i] = new List<GameObject>();
            GameObject parentObject = new GameObject( objectFades[i].name + " pool" );
            parentObject.transform.SetParent( this.transform );

            // E.g. two prefabs with poolSize 5 give ten inactive clones; a poolSize of 0 leaves
            // empty lists, so every get instantiates.
            for ( int j = 0; j < poolSize; j++ )
            {
                GameObject clone = GameObject.Instantiate( objectFades[i] );
                clone.transform.SetParent( parentObject.transform );
                pooledObjectsFade[i].Add( clone );
                clone.SetActive( false );
            }
        }
    }

    public void RemoveDataJsonCalled()
    {
        dataJsonCalled.Clear();
    }

    public void RemoveDataObjectCalled()
    {
        dataJsonCreated.Clear();
    }

    public GameObject getFromPoolFade( objectFade index )
    {


        List<GameObject> temp = pooledObjectsFade[(int)index];
        // The clone is removed from the list, so the pool does not hold it again until it is
        // returned.
        if ( temp.Count > 0 )
        {            
            GameObject val = temp[0];
            val.SetActive( true );
            val.transform.position = Vector3.zero;
            val.transform.rotation = Quaternion.identity;
            temp.Remove( val );
            return val;
        }

        // Empty pool: the copy is new, active, unparented and outside any list.
        return GameObject.Instantiate( objectFades[(int)index] );
    }

    /// <summary>
    /// Nothing checks for duplicates, so returning the same object twice adds it to the list twice.
    /// </summary>
    public void ReturnToPoolFade( GameObject effect, objectFade index )
    {


        List<GameObject> temp = pooledObjectsFade[(int)index];

        effect.SetActive( false );
        effect.transform.SetParent( this.transform.GetChild( (int)index ) );
        temp.Add( effect );
    }

    void InitPool()
    {
        pooledObjects = new List<GameObject>[objects.Count];
        for ( int i = 0; i < objects.Count; i++ )
        {
            pooledObjects[i] = new List<GameObject>();
            GameObject parentObject = new GameObject( objects[i].name + " pool" );
            parentObject.transform.SetParent( this.transform );

            for ( int j = 0; j < poolSize; j++ )
            {
                GameObject clone = GameObject.Instantiate( objects[i] );
                clone.transform.SetParent( parentObject.transform );
                pooledObjects[i].Add( clone );
                clone.SetActive( false );
            }
        }
    }

    public GameObject getFromPool( objectsIndex index, bool rotationdefault = true )
    {
        List<GameObject> temp = pooledObjects[(int)index];
        if ( temp.Count > 0 )
        {
            GameObject val = temp[0];
            val.SetActive( true );
            val.transform.position = Vector3.zero;
            // With rotationdefault false, the clone keeps whatever rotation it had when it was
            // returned.
            if ( rotationdefault )
            {
                val.transform.rotation = Quaternion.identity;
            }
            temp.Remove( val );
            return val;
        }

        return GameObject.Instantiate( objects[(int)index] );
    }

    public void returnToPool( GameObject effect, objectsIndex index)
    {
        List<GameObject> temp = pooledObjects[(int)index];
     
        effect.SetActive( false );
        effect.transform.SetParent( this.transform.GetChild( (int)index ) );
        temp.Add( effect );
    }
}
