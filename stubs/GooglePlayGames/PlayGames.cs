// Stand-in for the Play Games plugin (sign-in and leaderboard service, not rebuilt): one local player,
// named after this machine's user, signs in at once; scores are kept for the run; the screens Play
// Games would show are log lines, closed by the player at once.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum UIStatus
    {
        Valid
    }

    public sealed class PlayGamesClientConfiguration
    {
        public sealed class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        /// <summary>
        /// Stays null until InitializeInstance runs, whereas the plugin's Instance getter creates a
        /// default platform on first use.
        /// </summary>
        public static PlayGamesPlatform Instance { get; private set; }

        private readonly Dictionary<string, long> _bestScoresM = new Dictionary<string, long>();
        private bool _authenticatedM;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = Instance ?? new PlayGamesPlatform();
        }

        public static void Activate()
        {
            Debug.Log("play games: activated");
        }

        public void Authenticate(Action<bool, string> callback, bool silent)
        {
            // Here silent changes only the log line; in the plugin, a silent sign-in shows no
            // sign-in screen.
            _authenticatedM = true;
            Debug.Log("play games: signed in as " + GetUserDisplayName() + (silent ? " (silent)" : string.Empty));
            callback(true, "Signed in.");
        }

        public bool IsAuthenticated()
        {
            return _authenticatedM;
        }

        public void SignOut()
        {
            _authenticatedM = false;
            Debug.Log("play games: signed out");
        }

        public string GetUserDisplayName()
        {
            return Environment.UserName;
        }

        public string GetUserId()
        {
            return "g-" + Environment.UserName;
        }

        public void ReportScore(long score, string board, string metadata, Action<bool> callback)
        {
            _bestScoresM[board] = Math.Max(score, BestScore(board));
            Debug.Log("play games: score " + score + " reported to " + board + ", best " + BestScore(board));
            callback(true);
        }

        public void ShowLeaderboardUI(string board, Action<UIStatus> callback)
        {
            Debug.Log("play games: leaderboard " + board + ", " + GetUserDisplayName() + " " + BestScore(board));
            callback(UIStatus.Valid);
        }

        public void ShowAchievementsUI(Action<UIStatus> callback)
        {
            Debug.Log("play games: achievements");
            callback(UIStatus.Valid);
        }

        private long BestScore(string board)
        {
            return _bestScoresM.TryGetValue(board, out long best) ? best : 0;
        }
    }
}
