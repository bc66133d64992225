/*
 * Persistent singleton holding ModelApp entries and a dialog flag; Awake keeps the first instance
 * across scene loads and destroys later duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGame : Singleton<LevelGame>
{
    public List<ModelApp> listApp = new List<ModelApp>();

    [HideInInspector]
    public  bool isCheckDialog=false;
    private void Awake()
    {
        if (Singleton<LevelGame>.instance == null)
        {
            Singleton<LevelGame>.instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Singleton<LevelGame>.instance != null)
        {
            Destroy(gameObject);
        }
    }
    
    
    
    
}
