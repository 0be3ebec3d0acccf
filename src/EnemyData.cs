using System;
using System.Collections.Generic;

[Serializable]
public class EnemyData {

    /// <summary>
    /// EnemyType
    /// </summary>
    public EnemyManager.EnemyType EnemyType;

    /// <summary>
    /// The minimum distance the Player has to pass before the enemy can spawn
    /// </summary>
    public Dictionary<Level, float> MinimumSpawnDistance;

    /// <summary>
    /// Enemy description
    /// </summary>
    public string Description;

    /// <summary>
    /// Enemy name
    /// </summary>
    public string Name;
    
    /// <summary>
    /// Index Number
    /// </summary>
    public string IndexNumber;

    //CONSTRUCTOR
    public EnemyData (EnemyManager.EnemyType EnemyType) {
        this.EnemyType = EnemyType;
    }



}
