using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// One level being played: the board, launcher, queue, super and shooter, turns, score and the
    /// win and loss rules that the PlayMaker actions drive.
    /// </summary>
    public class KittyPawp : MonoBehaviour
    {
        public event Action IntroBannerEndedEvent;
        public event Action PregameBoosterAnimationEndedEvent;
        public event Action SecondChanceEvent;

        public Board board;
        public BubbleLauncher bubbleLauncher;
        public BubbleQueue bubbleQueue;
        public SuperManager superManager;
        public KittyShooter kittyShooter;
        public Animator bumpersAnimator;
        public Animator bubbleLauncherAnimator;

        public bool inputEnabled { get; set; }
        public bool areBubblesPopping { get { throw new NotImplementedException("issue 4"); } }
        public bool areBubblesDropping { get { throw new NotImplementedException("issue 4"); } }
        public bool areBubbleFireworksLaunching { get { throw new NotImplementedException("issue 4"); } }

        public void GameStart() { throw new NotImplementedException("issue 4"); }
        public void StartTurn() { throw new NotImplementedException("issue 4"); }
        public void EndTurn() { throw new NotImplementedException("issue 4"); }
        public bool IsGameWon() { throw new NotImplementedException("issue 4"); }
        public bool IsGameLost() { throw new NotImplementedException("issue 4"); }
        public void Win() { throw new NotImplementedException("issue 4"); }
        public void Lose() { throw new NotImplementedException("issue 4"); }
        public void DropAllBubbles() { throw new NotImplementedException("issue 4"); }
        public void StartBubbleFireworks() { throw new NotImplementedException("issue 4"); }
        public void DispatchIntroBannerStarted() { throw new NotImplementedException("issue 4"); }
        public void DispatchPregameBoosterAnimationStarted() { throw new NotImplementedException("issue 4"); }
        public void DispatchScrollDone() { throw new NotImplementedException("issue 4"); }
        public void SecondChance() { throw new NotImplementedException("issue 4"); }
    }
}
