/*
 * Holds a share reference and a set of event logging methods for game moments such as purchases,
 * upgrades, drops and double-point claims. Every method body is empty, so each call returns at
 * once without recording anything, and no state is read or written.
 */
using UnityEngine;

namespace AnalyticsModule {
    /// <summary>
    /// Shares the AnalyticsModule namespace with DevToDevController, and several method names match
    /// its own, such as LogShare, LogEnterShop and LogDailyQuestTaken. LogDrop here takes a type
    /// and a level instead of a network flag.
    /// </summary>
    public class FacebookController:MonoBehaviour {
        /// <summary>
        /// Kinds of double-point claims passed to LogDoublePoints; following declaration order,
        /// DailyQuests is 0 and Roulette is 3.
        /// </summary>
        public enum DoublePointsType {
            DailyQuests, Achievements, Battle, Roulette
        }

        /// <summary>
        /// Public, so Unity serializes it and it can be assigned in the Inspector.
        /// </summary>
        public SocialShare share;

        /// <summary>
        /// The body is empty, so adding the component does no setup.
        /// </summary>
        private void Awake() {
        }

        /// <summary>
		/// Logs the Achivement of a new Star Level
		/// </summary>
		/// <param name="level">Level.</param>
		public void LogAchivedLevel(string level) {
        }

        public void LogCustomEvent(int value, string name) {
        }

        ///<summary>
        /// Use it when player bought character
        /// </summary>
        public void LogPurchaseCharacter(string character) {
        }

        ///<summary>
        /// Use it after player bought IAP
        /// </summary>
        internal void LogIAP(string purchaseId, decimal price, string currency, string type) {
        }

        ///<summary>
        /// Completed tutorial
        /// </summary>
        internal void LogCompletedTutorialEvent(int step) {
        }

        /// <summary>
        /// Use it after spent credits
        /// </summary>
        public void LogSpentCreditsEvent(string type, int totalValue) {
        }

        /// <summary>
        /// Logs the unlocked achievement ID Event.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void LogUnlockedAchievementEvent(int id,int tier) {
        }


        ///<summary>
        /// Use it when player shared game
        /// </summary>
        internal void LogShare() {
        }

        ///<summary>
        /// Use it when player get to the "Hammerverse Vault"
        /// </summary>
        internal void LogEnterShop() {
        }

        ///<summary>
        /// Use it when player take daily quest
        /// </summary>
        internal void LogDailyQuestTaken() {
        }

        ///<summary>
        /// Use it when player get drop
        /// </summary>
        internal void LogDrop(string type, int level) {
        }

        ///<summary>
        /// Use it when player bought upgrade
        /// </summary>
        /// <param name="upgradeName"></param>
        /// <param name="coinsLeft"></param>
        /// <param name="soulsLeft"></param>
        /// <param name="currentTier"> value should be < 10 ( or less than it=))</param>
        internal void LogUpgrade(string upgradeName, int coinsLeft, int soulsLeft, int currentTier) {
        }

        ///<summary>
        /// Use it when player take daily reward
        /// </summary>
        internal void LogDailyReward() {
        }

        ///<summary>
        /// Use it when player take double points in roulette/achievements/quests
        /// </summary>
        internal void LogDoublePoints(DoublePointsType type) {
        }

        ///<summary>
        /// Use it when player drop PvP match
        /// </summary>
        /// <param name="isLose">True - if lose or draw; False - if win</param>
        internal void LogPvP(bool isLose) {
        }

        ///<summary>
        /// Use it when player drop PvE match
        /// </summary>
        /// <param name="isLose">True - if lose or draw; False - if win</param>
        internal void LogPvE(bool isLose) {
        }
        
        ///<summary>
        /// Use it when player rated the game
        /// </summary>
        public void LogRatedEvent() {
        }
    }
}
