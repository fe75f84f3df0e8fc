/*
 * Decides, while it is being constructed, whether a bot should go looking for items, and then runs
 * exactly one of two callbacks. The true callback runs when the bot lacks a gun, the jet boost or
 * the gravity boost. The false callback runs otherwise, or when the bot or the database is null.
 * The command keeps no pending work after construction.
 */
using System;
using ArtificialIntelligence.BotDatabase;
using UnityEngine;

namespace ArtificialIntelligence.Commands
{
    internal class FindCommand
    {
        private Bot bot;
        private Database db;
        internal FindCommand (Bot b, Database _db, Action tCallback, Action fCallback)
        {
            this.bot = b;
            this.db = _db;
            if (CanExecute(fCallback))
            {
                Execute(tCallback);
            }
        }
        private bool CanExecute(Action fCallback)
        {
            if(bot != null && db != null)
            {
                // The checks stop at the first missing item, and the database is only checked for
                // null, never searched.
                if(NeedGun() || NeedJetPack() || NeedGravityPack())
                {
                    return true;
                }
            }
            fCallback();
            return false;
        }
        private void Execute(Action tCallback)
        {
            tCallback();
        }
        private bool NeedGun ()
        {
            if (!this.bot.gunPos.hasGun)
            {
                return true;
            }
            return false;
        }
        private bool NeedJetPack ()
        {
            if (!this.bot.isDjetBoost)
            {
                return true;
            }
            return false;
        }
        private bool NeedGravityPack ()
        {
            if (!this.bot.isGravityBoost)
            {
                return true;
            }
            return false;
        }
    }
}
