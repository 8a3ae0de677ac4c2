/*
 * Fills the shared BattleData with an offline bot opponent. The bot config is chosen by the
 * player's streak, and the bot gets a name with a hash suffix and an Elo near the player's. Its
 * deck holds up to eight cards with levels around the player's squad average. When ForceBot is
 * set, CreateBot keeps the forced level prefab and forced result across BattleData.Reset. The deck
 * takes the bot's forced cards first, removes its forgotten cards from the pool, then fills from
 * bot-selectable characters unlocked by the current arena.
 */
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Ai;
using Zaltanix.ZombiesWar.Ai.Bot;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.User;
using UnityEngine;
using Zenject;
using Zaltanix.ZombieWar.Game.Model;

namespace Zaltanix.ZombiesWar.Multiplayer
{
    class BotGenerator
    {
        private BattleData _battleData;
        private ZombieWarGameStaticModel _gameData;
        
        private ZombiesWarUserModel _player;
        private ZombiesWarUserController _userController;
        private ZombiesWarGameDynamicModel _gameDynamicData;
        /// <summary>
        /// The player model is read from the controller's view once here, and the cast requires it
        /// to be a ZombiesWarUserModel.
        /// </summary>
        public BotGenerator(ZombiesWarUserController _userController, ZombieWarGameStaticModel _gameData, ZombiesWarGameDynamicModel _gameDynamicData, BattleData _battleData)
        {
            this._gameData = _gameData;
            this._userController = _userController;
            this._battleData = _battleData;
            this._gameDynamicData = _gameDynamicData;
            _player = (ZombiesWarUserModel)_userController.View.Model;
        }

        /// <summary>
        /// Streak bounds are inclusive; at least one config must match, since an empty list makes
        /// the index below throw.
        /// </summary>
        protected BotConfig GetRandomBot()
        {
            List<BotConfig> validBots = new List<BotConfig>();

            foreach (string botConfigKey in _gameData.BotList.Keys)
            {
                BotConfig item = _gameData.BotList[botConfigKey];
                if (_player.streak >= item.min_streak && _player.streak <= item.max_streak)
                {
                    validBots.Add(item);
                }
            }

            return validBots[Random.Range(0, validBots.Count)];
        }

        /// <summary>
        /// Integer average of the filled squad slots, truncated, e.g. levels 3, 4, 4 give 11/3 = 3;
        /// a squad with no filled slots divides by zero.
        /// </summary>
        protected int GetPlayerAverageSquadLevel()
        {
            int average = 0;
            int count = 0;
            foreach (string character in _userController.CurrentSquad)
            {
                if (!string.IsNullOrEmpty(character))
                {
                    average += _gameDynamicData.GetCharacter(character).level;
                    ++count;
                }
            }
            
            return average/count;
        }

        /// <summary>
        /// Appends the last four characters of the name's hash, left-padded with zeros: hash
        /// 123456789 gives "Name#6789". A short negative hash such as -123 keeps its minus sign.
        /// </summary>
        protected string GetGameName(string name)
        {
            string stringHasCode = name.GetHashCode().ToString();
            int from = stringHasCode.Length - 4;
            if (from < 0)
            {
                from = 0;
            }
            stringHasCode = stringHasCode.Substring(from);
            while (stringHasCode.Length < 4)
            {
                stringHasCode = "0" + stringHasCode;
            }
            return name + "#" + stringHasCode;
        }

        public void CreateBot()
        {
            // Forced values are read before Reset is called and written back afterwards; they stay
            // at these defaults when ForceBot is off.
            string forcedLoop = string.Empty;
            bool forced = false;
            BattleData.ResultType forcedResult = BattleData.ResultType.Draw;
            if (_battleData.ForceBot)
            {
                forcedLoop = _battleData.levelPrefab;
                forced = _battleData.IsResultForced;
                forcedResult = _battleData.ForcedResult;
            }

            _battleData.Reset();

            BotConfig randomBot = GetRandomBot();

            if (!string.IsNullOrEmpty(forcedLoop))
            {
                _battleData.levelPrefab = forcedLoop;
            }
            _battleData.MySide = 0;
            _battleData.Scenario = _userController.GetCurrentArenaScene();
            _battleData.IsOnline = false;
            _battleData.IsEnemyRemotePlayer = false;
            _battleData.SelectedBot = randomBot.id;
            _battleData.botName = GetGameName(randomBot.valid_names[Random.Range(0, randomBot.valid_names.Length)]);
            // Unity's int Random.Range excludes the maximum: Elo 1000 and streak 2 give 990..1009
            // plus 20, so 1010..1029.
            _battleData.botElo = Random.Range(_userController.View.Model.elo.Value - 10, _userController.View.Model.elo.Value + 10) + 10 * _player.streak;

            _battleData.IsResultForced = forced;
            _battleData.ForcedResult = forcedResult;

            List<string> cards = new List<string>();
            List<string> availableCards = new List<string>();

            // The +1 shifts the unlock check: variant 0 admits characters with UnlockInArena of 1
            // or less.
            int currentArenaVariant = _userController.GetCurrentArenaVariant() + 1;
            
            foreach (string key in _gameData.characters.Keys)
            {
                ZombiesWarCharacterStaticModel stModel = _gameData.characters[key];

                if (stModel.IsSelectableByBot && stModel.UnlockInArena <= currentArenaVariant)
                {
                    availableCards.Add(key);
                }
            }

            foreach (string key in randomBot.force_cards)
            {
                // "none" entries are placeholders; forced cards are added even if they are not in
                // the pool.
                if (key != "none")
                {
                    cards.Add(key);
                    availableCards.Remove(key);
                }
            }

            foreach (string key in randomBot.forgotten_cards)
            {
                if (key != "none")
                {
                    availableCards.Remove(key);
                }
            }

            // With more than eight forced cards this is negative and the loop adds nothing; an
            // emptied pool leaves the deck short.
            int missingCards = 8 - cards.Count;

            for (int i = 0; i < missingCards; i++)
            {
                if (availableCards.Count > 0)
                {
                    int random = Random.Range(0, availableCards.Count);
                
                    string key = availableCards[random];

                    cards.Add(key);

                    availableCards.RemoveAt(random);
                }
            }

            _battleData.botDeck = cards.ToArray();

            // Levels fall in [average+streak-2, average+streak+1] clamped to 0..max_level; average
            // 5 and streak 1 give 4..7.
            int averageLevel = GetPlayerAverageSquadLevel();
            averageLevel += _player.streak;
            Dictionary<string, int> deckLevels = new Dictionary<string, int>();
            for (int j = 0; j < cards.Count; j++)
            {
                string c = cards[j];
                int max_level = _gameData.GetCharacter(c).max_level;
                int level = Mathf.Clamp(Random.Range(averageLevel - 2, averageLevel + 2),0, max_level);
                
                // Each card must appear once, because Add throws on a repeated key.
                deckLevels.Add(c, level);
            }

            _battleData.botDeckLevel = deckLevels;
        }
    }
}
