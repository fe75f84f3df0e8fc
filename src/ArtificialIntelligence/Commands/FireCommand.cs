/*
 * Checks, while being constructed, whether a bot can shoot a target. If it can, it passes the
 * target and the bot's gun position to the true callback; if not, it runs the false callback.
 */
using UnityEngine;
using Ragdoll.Targets;
using System;

namespace ArtificialIntelligence.Commands
{
    internal class FireCommand
    {
        private GunPosition gunPosition;
        private Bot bot;
        private Target target;
        internal FireCommand (Bot _bot, Target _target, Action<Target, GunPosition> trueCallback, Action falseCallback)
        {
            this.bot = _bot;
            this.gunPosition = bot.gunPos;
            this.target = _target;
            if(CanExecute(falseCallback))
            {
                Execute(trueCallback);
            }
        }
        private bool CanExecute(Action callback)
        {
            // The conditions are evaluated left to right and stop at the first failure, so the
            // null checks come before the member accesses. A custom commander setup, no gun, no
            // line of sight, or target health of zero or less each refuse the shot.
            if(bot != null && target != null && gunPosition != null && !bot.commander.useCustomSetup &&
                bot.IsBotHasGun() && bot.sight.IsOnSight(this.target.transform) && this.target.TargetHealth() > 0)
            {
                return true;
            }
            callback();
            return false;
        }
        private void Execute(Action<Target, GunPosition> action)
        {
            action(target, gunPosition);
        }
    }
}
