using System;
using UnityEngine;

namespace com.quaretra.superstar.app.control.based {
    /// <summary>
    /// 리그 기록을 담당.
    /// </summary>
    public class LeagueRecord {
        /// <summary>
        /// 최고 기록을 보유한 노래 ID
        /// </summary>
        public Int16 MusicID;
        /// <summary>
        /// 최고 점수
        /// </summary>
        public int Score;

        /// <summary>
        /// LeagueRecord Information.
        /// </summary>
        public LeagueRecord(Int16 musicID, int score) {
            // Stores the values exactly as given; the constructor checks neither the music ID nor
            // the score.
            MusicID = musicID;
            Score = score;
        }
    }
} // com.quaretra.superstar.app.control.based
