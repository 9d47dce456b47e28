/*
 * Moves a run through its states, with isPlaying as the flag they share: StartGame counts the run,
 * gives LevelMgr a new Player whose score starts at zero and opens the game panel; PlayerDead
 * stops play and opens the revive panel; EndGame stops play and returns to home.
 */
using System;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Starts, pauses for revive and ends a run, opening the panel for each state.
    /// </summary>
    public class GameStateMgr : TSingleton<GameStateMgr>
    {
        public bool isPlaying;

        public void StartGame()
        {
            GameplayMgr.S.playCount++;
            LevelMgr.S.Player = new Player();
            isPlaying = true;
            UIMgr.S.OpenPanel(UIID.MainGamePanel);
        }

        public void PlayerDead()
        {
            isPlaying = false;
            UIMgr.S.OpenPanel(UIID.RevivePanel);
        }

        public void PlayerRevived()
        {
            isPlaying = true;
        }

        public void EndGame()
        {
            isPlaying = false;
            PlayerInfoData data = GameDataMgr.S.GetPlayerInfoData();
            // The score is rounded up before the comparison: a best of 12 and a score of 12.2 give
            // 13.
            data.bestScore = Math.Max(data.bestScore, Mathf.CeilToInt(LevelMgr.S.Player.PlayerData.GetPlayerScore()));
            UIMgr.S.ClosePanelAsUIID(UIID.MainGamePanel);
            UIMgr.S.OpenPanel(UIID.HomePanel);
        }
    }
}
