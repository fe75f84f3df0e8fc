/*
 * Sends player counters to the devtodev analytics service and keeps the shared tutorial flag in
 * step with tutorial progress. Start turns on the library's logging and opens a session. Each game
 * event has its own method that passes a fixed property name to IncrementProfileStat, which adds
 * one. Coins and souls instead add the amount the caller gives. Tutorial steps are not sent
 * anywhere: they are written to the log and only switch GGManager.isTutorial on or off.
 */
using DevToDev.Analytics;
using UnityEngine;

namespace AnalyticsModule {
    /// <summary>
    /// Must sit on an active GameObject in the scene, because Unity calls Start only on enabled
    /// MonoBehaviour components.
    /// </summary>
    public class DevToDevController:MonoBehaviour {

        // Use this for initialization
        void Start() {
            Analytics.SetActiveLog(true);
            Analytics.StartSession();
            MonoDebug.LogRed("Analytics Started!!!", true);
        }

        /// <summary>
        /// Registers every counter property with a starting value of zero. Each name here is the
        /// exact string that the matching increment method below passes, so a rename must be made
        /// in both places to keep them matched.
        /// </summary>
        void SetProfileProps() {
            Analytics.ActiveUser.AppendUserData("Battles played PvP", 0);
            Analytics.ActiveUser.AppendUserData("Wins PvP (Battles)",0);
            Analytics.ActiveUser.AppendUserData("Loses PvP (Battles)", 0);

            Analytics.ActiveUser.AppendUserData("Battles played PvE", 0);
            Analytics.ActiveUser.AppendUserData("Wins PvE (Battles)", 0);
            Analytics.ActiveUser.AppendUserData("Loses PvE (Battles)", 0);


            Analytics.ActiveUser.AppendUserData("Double_points_Roulette", 0);
            Analytics.ActiveUser.AppendUserData("Double_points_Battle", 0);
            Analytics.ActiveUser.AppendUserData("Double_points_Achievements", 0);
            Analytics.ActiveUser.AppendUserData("Double_points_DailyQuest", 0);
            Analytics.ActiveUser.AppendUserData("NextDay_DailyReward", 0);
            

            Analytics.ActiveUser.AppendUserData("Coins", 0);
            Analytics.ActiveUser.AppendUserData("Souls", 0);
            Analytics.ActiveUser.AppendUserData("Upgrades", 0);
            Analytics.ActiveUser.AppendUserData("Characters", 0);        
        }

        /// <summary>
        /// The step is fixed at one, so a counter rises by exactly one per call; three calls for
        /// wins give three.
        /// </summary>
        void IncrementProfileStat(string propertyName) {
            Analytics.ActiveUser.Increment(propertyName, 1);
        }

        /// <summary>
        /// Each of these wrappers only names a property; the counting itself happens in
        /// IncrementProfileStat.
        /// </summary>
        internal void IncrementPvpPlays() {
            IncrementProfileStat("Battles played PvP");
        }
        internal void IncrementPvpWins() {
            IncrementProfileStat("Wins PvP (Battles)");
        }
        internal void IncrementPvpLoses() {
            IncrementProfileStat("Loses PvP (Battles)");
        }

        internal void IncrementPvePlays() {
            IncrementProfileStat("Battles played PvE");
        }
        internal void IncrementPveWins() {
            IncrementProfileStat("Wins PvE (Battles)");
        }
        internal void IncrementPveLoses() {
            IncrementProfileStat("Loses PvE (Battles)");
        }

        internal void IncrementDPRoulette() {
            IncrementProfileStat("Double_points_Roulette");
        }
        internal void IncrementDPBattle() {
            IncrementProfileStat("Double_points_Battle");
        }
        internal void IncrementDPAchievements() {
            IncrementProfileStat("Double_points_Achievements");
        }
        internal void IncrementDPDailyQuests() {
            IncrementProfileStat("Double_points_DailyQuest");
        }

        internal void IncrementDailyReward() {
            IncrementProfileStat("NextDay_DailyReward");
        }


        /// <summary>
        /// Unlike the fixed-step counters, this adds the caller's amount, so a reward of 250 coins
        /// raises the property by 250. A negative amount passes straight through to Increment.
        /// </summary>
        internal void IncrementCoins(int i) {
            Analytics.ActiveUser.Increment("Coins", i);
        }

        internal void IncrementSouls(int i) {
            Analytics.ActiveUser.Increment("Souls", i);
        }

        internal void IncrementUpgrades() {
            IncrementProfileStat("Upgrades");
        }

        internal void IncrementCharacters() {
            IncrementProfileStat("Characters");
        }

        #region Level Analytics Tutorial Steps

        /// <summary>
        /// Only two step values change state: 1 marks the tutorial as started and -2 marks it
        /// finished. Any other step, such as 5, is logged and leaves GGManager.isTutorial as it
        /// was.
        /// </summary>
        internal void LogTutorialStep(int tutorialStep) {
            GGManager.Log("DevToDevController LogTutorialStep ------------:" + tutorialStep );
            if (tutorialStep == 1) {
                GGManager.isTutorial = true;
            }

            if(tutorialStep == -2) {
                GGManager.isTutorial = false;
            }
        }

        #endregion

        ///<summary>
        /// Use it when player achieve next character level (every 30000 xp)
        /// </summary>
        /// <param name="newLevel"></param>
        internal void LogLevelUp(int newLevel) {
        }

        ///<summary>
        /// Use it when player bought upgrade
        /// </summary>
        /// <param name="upgradeName"></param>
        /// <param name="coinsLeft"></param>
        /// <param name="soulsLeft"></param>
        /// <param name="currentTier"> value should be < 10 ( or less than it=))</param>
        internal void LogUpgradePurchase(string upgradeName,int coinsLeft, int soulsLeft, int currentTier) {
        }

        ///<summary>
        /// Use it when player get achievement
        /// </summary>
        internal void LogGetAchievement(int id, int tier) {
        }

        ///<summary>
        /// Use it when player start PvE Battle
        /// </summary>
        internal void LogStartPVE() {
        }

        ///<summary>
        /// Use it when player start PvP Battle
        /// </summary>
        internal void LogStartPVP() {
        }

        ///<summary>
        /// Use it when player get drop
        /// </summary>
        ///<param name="isNetwork">True - if network parse; False - if local n=parse or other</param>
        internal void LogDrop(bool isNetwork) {
        }

        ///<summary>
        /// Use it when player take daily quest
        /// </summary>
        internal void LogDailyQuestTaken() {
        }

        ///<summary>
        /// Use it when player get to the "Hammerverse Vault"
        /// </summary>
        internal void LogEnterShop() {
        }

        ///<summary>
        /// Use it after player bought IAP
        /// </summary>
        internal void LogIAP(string trans, string purchaseId, decimal price, string currency) {
        }

        ///<summary>
        /// Use it after player bought IAP offer
        /// </summary>
        internal void LogBuyOffer(string trans, string purchaseId, decimal price, string currency) {
        }

        internal void LogBuyMinibank(string trans, string purchaseId, decimal price, string currency) {
        }

        ///<summary>
        /// Use it when player shared game
        /// </summary>
        internal void LogShare() {
        }

        /// <summary>
        /// Button choices passed to LogRate; with no set values, yes, no and cancel are 0, 1 and 2.
        /// </summary>
        public enum RateButtonType {
            yes, no, cancel
        }

        ///<summary>
        /// Use it when player rate the game
        /// </summary>
        internal void LogRate(RateButtonType rate) {
        }

        ///<summary>
        /// Use it when player bought character
        /// </summary>
        internal void LogPurchaseCharacter(string character) {
        }
    }
}
