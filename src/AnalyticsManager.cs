/*
 * Reports game events to GameAnalytics and Unity Analytics. SendEvent is the single entry point:
 * it snapshots the current game state into an AnalyticsEventData through CreateEvent, then hands
 * it to three senders in turn. These are progression events for story mode, GameAnalytics design
 * events for game-end summaries, and a Unity custom event for game end and checkpoints. Each
 * sender filters by event type on its own, so one call may reach zero to three of them.
 * GameAnalytics must be set up through Initialize before events are sent.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// This class deals with analytics logic and data sending for the mobile analytics website
/// 
/// Data is sent to Unity Analytics and to GameAnalytics apis
/// </summary>
public class AnalyticsManager
{

    /// <summary>
    /// Unity event names. GetUnityEventName picks one per event type; other types send nothing to
    /// Unity.
    /// </summary>
    const string UNITY_EVENT_GAME_END = "gameSummary";
    const string UNITY_EVENT_FIRST_GAME_END = "firstGame";
    const string UNITY_EVENT_CHECKPOINT = "checkpointReached";

    const string GA_EVENT_GAME_END = "gameEnd";
    const string GA_EVENT_FIRST_GAME_END = "firstGameEnd";
    const string GA_EVENT_CHECKPOINT = "checkpointReached";

    /// <summary>
    /// Unity parameter keys. This key and the next one carry the same minutes value.
    /// </summary>
    const string UNITY_PARAM_SURVIVED_TIME_OLD = "gameTimeMinutes";
    const string UNITY_PARAM_SURVIVED_MINUTES = "gameplayTime";
    const string UNITY_PARAM_INTEL = "intelCollected";
    const string UNITY_PARAM_SCORE = "score";
    const string UNITY_PARAM_DISTANCE = "traveledDistance";
    const string UNITY_PARAM_KILLED_BY = "killedBy";
    const string UNITY_PARAM_MODE = "gameMode";
    const string UNITY_PARAM_REVIVE = "reviveUsed";
    const string UNITY_PARAM_BOOST = "boostEnabled";
    const string UNITY_PARAM_GAME_COUNT = "gamesPlayed";
    const string UNITY_PARAM_LEVEL = "level";
    const string UNITY_PARAM_CHECKPOINT_INDEX = "checkpointIndex";
    const string UNITY_PARAM_CHECKPOINTS_PASSED = "checkpointsInARow";

    /// <summary>
    /// GameAnalytics keys, appended to a "GameSummary:&lt;level&gt;:" prefix to form design event
    /// ids.
    /// </summary>
    const string GA_PARAM_SURVIVED_MINUTES = "survivedMinutes";
    const string GA_PARAM_SURVIVED_SECONDS = "survivedSeconds";
    const string GA_PARAM_INTEL = "intelCollected";
    const string GA_PARAM_SCORE = "score";
    const string GA_PARAM_DISTANCE = "traveledDistance";
    const string GA_PARAM_KILLED_BY = "killedBy";
    const string GA_PARAM_MODE = "gameMode";
    const string GA_PARAM_REVIVE = "reviveUsed";
    const string GA_PARAM_BOOST = "boostEnabled";
    const string GA_PARAM_GAME_COUNT = "gamesPlayedCount";
    const string GA_PARAM_LEVEL = "level";
    const string GA_PARAM_CHECKPOINT_INDEX = "checkpointIndex";
    const string GA_PARAM_CHECKPOINTS_PASSED = "checkpointsPassed";

    const string GA_PARAM_GAMESUMMARY = "GameSummary";

    /// <summary>
    /// Created lazily on first access to Instance. It holds no state, only the sending methods.
    /// </summary>
    static AnalyticsManager instance;
    public static AnalyticsManager Instance {
        get {
            if (instance == null)
            {
                instance = new AnalyticsManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Call in every script otherwise error.
    /// </summary>
    public static void Initialize()
    {
        GameAnalytics.Initialize();
    }

    public static void SendEvent( AnalyticsEventType eventType, float survivedTime = 0 )
    {

        //do not send event in debug build
        if (Debug.isDebugBuild)
        {
            return;
        }

        AnalyticsEventData eventData = Instance.CreateEvent( eventType, survivedTime );

        // All three senders receive the same snapshot, so they report matching values.
        Instance.SendProgressionEvent( eventData );
        Instance.SendCustomGameAnalyticsEvent( eventData );
        Instance.SendUnityEvent( eventData );
    }

    private AnalyticsEventData CreateEvent( AnalyticsEventType eventType, float survivedTime )
    {
        // Values are read from global state at call time, so SendEvent must be called before that
        // state is reset for the next game. Score takes currentDistance while SurvivedDistance
        // takes currentTraveledDistance. Minutes are seconds over 60; for example, 150 s gives
        // 2.5.
        var eventData = new AnalyticsEventData()
        {
            EventType = eventType,
            SurvivedTime = survivedTime,
            SurvivedTimeMinutes = survivedTime / 60,
            IntelCollected = PlayerData.intelCollected,
            Score = PlayerData.currentDistance,
            SurvivedDistance = PlayerData.currentTraveledDistance,
            KilledBy =  Statistics.Instance.nemesis,
            GameMode = PersistentSingleton<GameManager>.Instance.Mode,
            ReviveUsed = PersistentSingleton<GameManager>.Instance.PlayerRevived,
            BoostEnabled = PersistentSingleton<GameManager>.Instance.IsBoosterActive,
            GamesPlayed = PlayerData.TotalStatistics.gamesPlayed,
            Level = LevelManager.CurrentLevel,
            CheckpointIndex = PlayerData.Instance.CurrentLevelCheckpointIndex,
            CheckpointsPassed = PlayerData.currentCheckpointsInaRow

        };

        return eventData;
    }


    #region GameAnalytics

    private void SendCustomGameAnalyticsEvent(AnalyticsEventData eventData)
    {
        //we only care about game summary for now
        if ( eventData.EventType != AnalyticsEventType.GameEnd &&
             eventData.EventType != AnalyticsEventType.FirstGameEnd )
        {
            return;
        }

        // Event ids look like GameSummary:<Level>:score, so the level name becomes a tier of the
        // id and each level gets its own summaries.
        string prefix = GA_PARAM_GAMESUMMARY + ":" + eventData.Level + ":";
        string customEvent = string.Empty;

        customEvent = prefix + GA_PARAM_SURVIVED_MINUTES;
        GameAnalytics.NewDesignEvent( customEvent, eventData.SurvivedTimeMinutes );

        customEvent = prefix + GA_PARAM_SURVIVED_SECONDS;
        GameAnalytics.NewDesignEvent( customEvent, eventData.SurvivedTime );

        customEvent = prefix + GA_PARAM_INTEL;
        GameAnalytics.NewDesignEvent( customEvent, (float)eventData.IntelCollected );

        customEvent = prefix + GA_PARAM_SCORE;
        GameAnalytics.NewDesignEvent( customEvent, (float)eventData.Score );

        customEvent = prefix + GA_PARAM_DISTANCE;
        GameAnalytics.NewDesignEvent( customEvent, (float)eventData.SurvivedDistance );

        customEvent = prefix + GA_PARAM_KILLED_BY;
        // Enums are sent as their numeric value here, while the Unity event sends their names.
        GameAnalytics.NewDesignEvent( customEvent, (float)eventData.KilledBy );

        customEvent = prefix + GA_PARAM_MODE;
        GameAnalytics.NewDesignEvent( customEvent, (float)eventData.GameMode );

        customEvent = prefix + GA_PARAM_GAME_COUNT;
        GameAnalytics.NewDesignEvent( customEvent, (float)eventData.GamesPlayed );

        customEvent = prefix + GA_PARAM_CHECKPOINT_INDEX;
        GameAnalytics.NewDesignEvent( customEvent, (float)eventData.CheckpointIndex );

        customEvent = prefix + GA_PARAM_CHECKPOINTS_PASSED;
        GameAnalytics.NewDesignEvent( customEvent, (float)eventData.CheckpointsPassed );

        // Revive and boost are flags: an event with no value is sent only when the flag is true,
        // so the absence of the event means false.
        customEvent = prefix + GA_PARAM_REVIVE;
        if( eventData.ReviveUsed )
        {
            GameAnalytics.NewDesignEvent( customEvent );
        }

        customEvent = prefix + GA_PARAM_BOOST;
        if ( eventData.BoostEnabled )
        {
            GameAnalytics.NewDesignEvent( customEvent );
        }
    }

    private void SendProgressionEvent( AnalyticsEventData eventData )
    {
        Debug.Log( "GA: Trying to send Progression Event" );

        // Other modes return early, so progression data covers story mode only.
        if( eventData.GameMode != GameManager.GameMode.STORY )
        {
            Debug.Log( "GA: GameMode is not story. Aborting progression event.");
            return;
        }

        switch( eventData.EventType )
        {
            // Both end types report a Fail at the checkpoint the player was on, with the score
            // attached.
            case AnalyticsEventType.FirstGameEnd:
                this.SendProgressionEvent( GAProgressionStatus.Fail, eventData.Level, eventData.CheckpointIndex, eventData.Score );
                break;
            case AnalyticsEventType.GameEnd:
                this.SendProgressionEvent(GAProgressionStatus.Fail, eventData.Level, eventData.CheckpointIndex, eventData.Score);
                break;
            case AnalyticsEventType.CheckpointReached:
                // Reaching a checkpoint closes the previous one and opens the new one. For
                // example, index 3 sends Complete for "2" and then Start for "3".
                this.SendProgressionEvent(GAProgressionStatus.Complete, eventData.Level, (eventData.CheckpointIndex - 1), eventData.Score);
                this.SendProgressionEvent(GAProgressionStatus.Start, eventData.Level, eventData.CheckpointIndex, eventData.Score);
                break;
            case AnalyticsEventType.GameStart:
                this.SendProgressionEvent( GAProgressionStatus.Start, eventData.Level, eventData.CheckpointIndex, eventData.Score );
                break;
            default:
                break;
        }

        // This log is printed even when the switch sent nothing.
        Debug.Log( "GA: Sending Progression Event" );
    }

    private void SendProgressionEvent( GAProgressionStatus status, Level level, int checkpoint, int score )
    {
        // Level and checkpoint become the first two progression tiers as strings, for example the
        // level name and "3".
        GameAnalytics.NewProgressionEvent( status, level.ToString(), checkpoint.ToString(), score );
    }

    #endregion          

    #region Unity Analytics

    /// <summary>
    /// GameStart and any other unlisted type map to an empty name, which SendUnityEvent treats as
    /// nothing to send.
    /// </summary>
    private string GetUnityEventName(AnalyticsEventType eventType)
    {
        switch (eventType)
        {
            case AnalyticsEventType.FirstGameEnd:
                return UNITY_EVENT_FIRST_GAME_END;
            case AnalyticsEventType.GameEnd:
                return UNITY_EVENT_GAME_END;
            case AnalyticsEventType.CheckpointReached:
                return UNITY_EVENT_CHECKPOINT;
            default:
                return string.Empty;
        }
    }

    private void SendUnityEvent( AnalyticsEventData eventData )
    {
        string eventName = GetUnityEventName( eventData.EventType );

        if ( string.IsNullOrEmpty( eventName ) )
        {
            return;
        }

        string customEvent = eventName;
        var parameters = new Dictionary<string, object>();
        // The older key gets SurvivedTime / 60, the same number as the next key, so reports built
        // on either key read matching values.
        parameters.Add(UNITY_PARAM_SURVIVED_TIME_OLD,  eventData.SurvivedTime / 60 );
        parameters.Add( UNITY_PARAM_SURVIVED_MINUTES, eventData.SurvivedTimeMinutes );
        parameters.Add( UNITY_PARAM_INTEL, eventData.IntelCollected );
        parameters.Add( UNITY_PARAM_SCORE, eventData.Score );
        parameters.Add( UNITY_PARAM_DISTANCE, eventData.SurvivedDistance );
        // Enums go as names and the checkpoint index as a string, unlike the GameAnalytics path,
        // which sends numbers.
        parameters.Add( UNITY_PARAM_KILLED_BY, eventData.KilledBy.ToString() );
        parameters.Add( UNITY_PARAM_MODE, eventData.GameMode.ToString() );
        parameters.Add( UNITY_PARAM_REVIVE, eventData.ReviveUsed );
        parameters.Add( UNITY_PARAM_BOOST, eventData.BoostEnabled );
        parameters.Add( UNITY_PARAM_GAME_COUNT, eventData.GamesPlayed );
        parameters.Add( UNITY_PARAM_LEVEL, eventData.Level.ToString() );
        parameters.Add( UNITY_PARAM_CHECKPOINT_INDEX, eventData.CheckpointIndex.ToString() );
        parameters.Add( UNITY_PARAM_CHECKPOINTS_PASSED, eventData.CheckpointsPassed );
        Analytics.CustomEvent( customEvent, parameters);
    }
    #endregion
}
