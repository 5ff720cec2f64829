/*
 * Declares the gameplay contracts: boosters and supers that can be activated, and bubbles with pop
 * and drop lifecycle events. It also covers game and HUD controllers, popups with intro and outro
 * transition events, pooled objects and saving. A family of small IHandle interfaces each carries
 * one or two callbacks for a single board, screen or turn event.
 */
using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    public interface IBooster
    {
        event Action<bool> LockedChangedEvent;

        BoosterType boosterType { get; }
        bool isAnimating { get; }
        bool isPassive { get; }
        bool isActive { get; }
        bool locked { get; set; }

        bool Activate();
        bool Deactivate();
    }

    /// <summary>
    /// A bubble is also a grid cell and saveable, so implementers must provide those inherited
    /// members too.
    /// </summary>
    public interface IBubble : IGridCell, ISaveable
    {
        /// <summary>
        /// Every lifecycle event passes the bubble itself, so one handler can be shared across many
        /// bubbles.
        /// </summary>
        event Action<IBubble> PopEvent;
        event Action<IBubble> PopScheduledEvent;
        event Action<IBubble> PopEndEvent;
        event Action<IBubble> DropEvent;
        event Action<IBubble> DropEndEvent;

        int id { get; }
        GameObject gameObject { get; }
        Collider2D collider2d { get; }
        Board board { get; set; }
        BubbleType bubbleType { get; }
        BubbleColorMask bubbleColorMask { get; set; }
        bool isAnchor { get; set; }
        bool isPoppable { get; }
        bool isScheduledToPop { get; }
        bool isPopped { get; }
        bool isDropped { get; }
        int popScore { get; }
        GameObject bubbleArt { get; }

        /// <summary>
        /// activateUponPop defaults to false. The pending state is visible through isScheduledToPop
        /// and PopScheduledEvent.
        /// </summary>
        void SchedulePop(float delay, bool activateUponPop = false);
        void Activate();
        void Pop();
        void Drop();
        void AddLock();
        void RemoveLock();
    }

    public interface ICoinStorePopupController
    {
        event Action CoinStoreOpenedEvent;
        event Action CoinStoreClosedEvent;
        event Action<CoinStoreItemInfo> CoinPurchasedEvent;
    }

    public interface IDontLandOnBoard
    {
        bool isDone { get; }
    }

    /// <summary>
    /// kittyPawp is settable here as in IGameplayHUD; the rest of the game's state is read-only
    /// through this interface.
    /// </summary>
    public interface IGame
    {
        event Action GameExitedEvent;

        KittyPawp kittyPawp { get; set; }
        CoinStore coinStore { get; }
        SaveService saveService { get; }
        int levelIndex { get; }
        string levelFileNameWithoutEx { get; }
        bool hasGivenFreeBoosters { get; }
        bool showTutorials { get; }

        void StartGame();
        void ResetGame();
        void ExitGame();
        void SetInput(bool enabled);
    }

    public interface IGameplayHUD
    {
        event Action PauseButtonClickEvent;

        KittyPawp kittyPawp { get; set; }
        Camera uiCamera { get; set; }
        bool interactable { get; set; }
        bool isOn { get; set; }
        BoostersUI boostersUI { get; }

        void Init();
    }

    /// <summary>
    /// Each IHandle interface from here on is a narrow callback contract, so an object opts into
    /// only the board or turn events it implements.
    /// </summary>
    public interface IHandleBubbleLanded
    {
        void OnBubbleLanded(IBubble bubble);
    }

    public interface IHandleBubblePop
    {
        void OnBubblePopped(IBubble bubble);
        void OnBubblePopEnded(IBubble bubble);
    }

    public interface IHandleBubbleThrown
    {
        void OnBubbleThrown(IBubble bubble);
    }

    public interface IHandleBubbleTouchAfterActivation
    {
        void OnBubbleTouchAfterActivation(IBubble bubble);
    }

    public interface IHandleBubbleTouchBeforeActivation
    {
        void OnBubbleTouchBeforeActivation(IBubble bubble);
    }

    public interface IHandleOnOffScreen
    {
        void HandleOnScreenEnter();
        void HandleOnScreenExit();
    }

    public interface IHandleTurnEnd
    {
        void OnTurnEnd();
    }

    public interface IHandleTurnStart
    {
        void OnTurnStart();
    }

    public interface IHandleYarnBall
    {
        void HandleYarnBallCover();
        void HandleYarnBallUncover();
    }

    public interface IHandleZOrderOnBoard
    {
        void HandleZOrderingOnBoard();
    }

    public interface IItem
    {
        ItemType itemType { get; }
    }

    public interface ILoadingDoneHandler
    {
        bool isLoading { get; }
    }

    public interface IMoreLivesPopupController
    {
        event Action MoreLivesPopupOpenedEvent;
        event Action MoreLivesPopupClosedEvent;
        event Action LivesPurchasedEvent;
    }

    /// <summary>
    /// StartEvent and EndEvent pass the animation itself; isPlaying is the polled counterpart of
    /// those events.
    /// </summary>
    public interface IOneShotAnimation
    {
        event Action<IOneShotAnimation> StartEvent;
        event Action<IOneShotAnimation> EndEvent;

        void Play();

        bool isPlaying { get; }
    }

    /// <summary>
    /// prefab is both readable and settable, unlike gameObject. OnSpawn and OnDespawn are the two
    /// lifecycle hooks of a poolable object.
    /// </summary>
    public interface IPoolable
    {
        GameObject prefab { get; set; }
        GameObject gameObject { get; }

        void OnSpawn();
        void OnDespawn();
    }

    /// <summary>
    /// Each transition event passes the popup, and isTransitioningIn and isTransitioningOut expose
    /// the same phases as state for callers that poll.
    /// </summary>
    public interface IPopup
    {
        event Action<IPopup> IntroStartEvent;
        event Action<IPopup> IntroEndEvent;
        event Action<IPopup> OutroStartEvent;
        event Action<IPopup> OutroEndEvent;

        bool isOn { get; set; }
        bool interactable { get; set; }
        bool isTransitioningIn { get; }
        bool isTransitioningOut { get; }
    }

    public interface IRandomizable
    {
        void Randomize();
        void Normalize();
    }

    /// <summary>
    /// Save data is keyed by a user id string, and HasSaveData lets a caller check for data before
    /// calling Load.
    /// </summary>
    public interface ISaver
    {
        void Save(string userId, PlayerData playerData);
        PlayerData Load(string userId);
        bool HasSaveData(string userId);
    }

    /// <summary>
    /// ISuper mirrors IBooster's activation and animation members but has no lock, passive, active
    /// or deactivate members.
    /// </summary>
    public interface ISuper
    {
        SuperType superType { get; }
        bool isAnimating { get; }

        bool Activate();
    }
}
