/*
 * Handles opening chests: starting a timed open, finishing it, opening instantly for premium
 * currency, opening with a video, and finishing free chests. Each action finds the chest through
 * GetChest, which looks in free chests first and then the warehouse. It checks opening state and
 * the server clock locally, then sends a server call stamped with the server timestamp. On success
 * it logs a design event, removes the chest from the dynamic model and the warehouse, and passes
 * the server's prizes to the caller. A failed local check or server call reports an error code
 * instead. Price helpers turn remaining time into premium currency.
 */
using zaltanix.corebase;
using zaltanix.coreserver.calls.chests;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.calls;
using zaltanix.resources;
using zaltanix.coreserver.controllers;
using zaltanix.buildings;
using Zaltanix.Core.Game;
using System;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Analytics;

namespace zaltanix.chests {
    public class ChestSystem {
        /// <summary>
        /// Player state that holds the free and player chest lists; RemoveChest deletes entries
        /// from here by inventory index.
        /// </summary>
        [Inject(Id = "localplayer")]
        IGameDynamicModel _gameDynamicModel;

        [Inject]
        ServerTimeController _serverTime;

        [Inject]
        BuildingsController _buildingsController;

        [Inject]
        CallFactory _callFactory;

        /// <summary>
        /// Chests keyed by id. GetChest looks here only after the free list, and RemoveChest
        /// unregisters a chest here after a successful open.
        /// </summary>
        [Inject]
        IWarehouse<ChestModel> _chestWarehouse;

        [Inject]
        IAnalyticsProvider _analyticsProvider;


        /// <summary>
        /// Callbacks report success with the server's prizes, or failure with an ErrorCodes value:
        /// a local check's code, or ResultCallError when the server call fails.
        /// </summary>
        public delegate void OnChestStartOpenSuccess();
        public delegate void OnChestSuccess( GachaPrizesModel[] prizes );
        public delegate void OnChestError(int errorCode);

        /// <summary>
        /// Starts a timed open, which requires the chest to exist and not already be opening. This
        /// method removes nothing, returns no prizes and does not change the chest model.
        /// </summary>
        public void StartOpen(string chestId, OnChestStartOpenSuccess successCallback, OnChestError errorCallback) {
            bool isFreeChest = false;
            var chestModel   = GetChest( chestId, out isFreeChest );

            if (chestModel == null) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidInstanceId, errorCallback );
                return;
            }

            if (chestModel.isOpening) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidState, errorCallback );
                return;
            }

            // The call carries the ServerTimeController timestamp, the same clock that the local
            // checks compare against.
            var localServerTime = _serverTime.GetServerTimestamp();
            var callStartOpen   = _callFactory.Create<CallStartOpen>();
            callStartOpen.Id    = chestId;
            callStartOpen.Time  = localServerTime;

            // The lambda captures chestModel from before the call, so analytics use the template
            // id seen when the request was made.
            callStartOpen.Call( (CallBase callObject) => {
                SendChestAnalytic("CHEST_START_OPEN", chestModel.templateId);

                if (successCallback != null) {
                    successCallback();
                }
            }, (CallBase callObject) => {
                CallChestErrorCallback(ErrorCodes.ResultCallError, errorCallback);
            });
        }

        /// <summary>
        /// Skips the timer on a chest that has not started opening. The player must hold enough
        /// premium for the price. chestInventoryIndex selects the entry to remove from the free or
        /// player list.
        /// </summary>
        public void OpenInstantly(string chestId, string chestInventoryIndex, OnChestSuccess successCallback, OnChestError errorCallback) {
            bool isFreeChest = false;
            var chestModel   = GetChest( chestId, out isFreeChest );

            if (chestModel == null) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidInstanceId, errorCallback);
                return;
            }

            if (chestModel.isOpening) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidState, errorCallback);
                return;
            }

            // For a warehouse chest that is not opening, ValidateResources prices the open by the
            // template's full time_to_open.
            var enoughResources = ValidateResources(chestModel);
            if (!enoughResources) {
                CallChestErrorCallback(ErrorCodes.ChestsNotEnoughResources, errorCallback);
                return;
            }

            var localServerTime = _serverTime.GetServerTimestamp();
            var callOpenInstantly   = _callFactory.Create<CallOpenInstantly>();
            callOpenInstantly.Id    = chestId;
            callOpenInstantly.Time  = localServerTime;

            callOpenInstantly.Call( (CallBase callObject) => {
                // Time left is read from the captured dynamic model, as finishOpenTime minus now,
                // when the response arrives and before RemoveChest runs.
                var timeLeftSeconds = GetOpenTimeLeft(chestModel).TotalSeconds;
                SendChestAnalytic("CHEST_OPEN_INMEDIATE", chestModel.templateId,  timeLeftSeconds.ToString());

                // The chest is removed before successCallback runs, so the callback already sees
                // it gone from the dynamic model and the warehouse.
                RemoveChest(chestId, chestInventoryIndex, isFreeChest);

                var prizes = ((CallOpenInstantly)callObject).prizes;

                if (successCallback != null) {
                    successCallback(prizes);
                }
            }, (CallBase callObject) => {
                CallChestErrorCallback(ErrorCodes.ResultCallError, errorCallback);
            });
        }

        /// <summary>
        /// Collects a timed open once the timer is up. The chest must be opening and the server
        /// clock must have reached finishOpenTime. Example: with finish 12:00:00, a request at
        /// 11:59:59 gets ChestsInvalidTime, and one at 12:00:00 exactly goes ahead.
        /// </summary>
        public void FinishOpen(string chestId, string chestInventoryIndex, OnChestSuccess successCallback, OnChestError errorCallback) {
            bool isFreeChest = false;
            var chestModel   = GetChest( chestId, out isFreeChest );

            if (chestModel == null) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidInstanceId, errorCallback);
                return;
            }

            if (!chestModel.isOpening) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidState, errorCallback);
                return;
            }

            var localNow = _serverTime.GetServerTime();
            if (localNow < chestModel.finishOpenTime) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidTime, errorCallback);
                return;
            }

            var localServerTime = _serverTime.GetServerTimestamp();
            var callFinishOpen  = _callFactory.Create<CallFinishOpen>();
            callFinishOpen.Id   = chestId;
            callFinishOpen.Time = localServerTime;

            callFinishOpen.Call( (CallBase callObject) => {
                SendChestAnalytic("CHEST_FINISH_OPEN", chestModel.templateId);

                RemoveChest(chestId, chestInventoryIndex, isFreeChest);

                var prizes = ((CallFinishOpen)callObject).prizes;

                if (successCallback != null) {
                    successCallback(prizes);
                }
            }, (CallBase callObject) => {
                CallChestErrorCallback(ErrorCodes.ResultCallError, errorCallback);
            });
        }

        /// <summary>
        /// Opens a chest that is already opening, with no time or resource check. The remaining
        /// seconds go into the analytics event.
        /// </summary>
        public void OpenWithVideo(string chestId, string chestInventoryIndex, OnChestSuccess successCallback, OnChestError errorCallback) {
            bool isFreeChest = false;
            var chestModel   = GetChest( chestId, out isFreeChest );

            if (chestModel == null) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidInstanceId, errorCallback);
                return;
            }

            if (!chestModel.isOpening) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidState, errorCallback);
                return;
            }

            var localServerTime  = _serverTime.GetServerTimestamp();
            var callOpenWithVideo = _callFactory.Create<CallOpenWithVideo>();
            callOpenWithVideo.Id = chestId;
            callOpenWithVideo.Time = localServerTime;

            callOpenWithVideo.Call( (CallBase callObject) => {
                var timeLeftSeconds = GetOpenTimeLeft(chestModel).TotalSeconds;
                SendChestAnalytic("CHEST_OPEN_INMEDIATE_WITH_VIDEO", chestModel.templateId, timeLeftSeconds.ToString());

                RemoveChest(chestId, chestInventoryIndex, isFreeChest);

                var prizes = ((CallOpenWithVideo)callObject).prizes;

                if (successCallback != null) {
                    successCallback(prizes);
                }
            }, (CallBase callObject) => {
                CallChestErrorCallback(ErrorCodes.ResultCallError, errorCallback);
            });
        }

        /// <summary>
        /// Has the same checks as FinishOpen but takes no inventory index, so RemoveChest gets
        /// chestId as both the warehouse id and the list index.
        /// </summary>
        public void FinishOpenFree( string chestId, OnChestSuccess successCallback, OnChestError errorCallback) {
            bool isFreeChest = false;
            var chestModel   = GetChest( chestId, out isFreeChest );

            if (chestModel == null) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidInstanceId, errorCallback);
                return;
            }

            if (!chestModel.isOpening) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidState, errorCallback);
                return;
            }

            var localNow = _serverTime.GetServerTime();
            if (localNow < chestModel.finishOpenTime) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidTime, errorCallback);
                return;
            }

            var localServerTime  = _serverTime.GetServerTimestamp();
            var callFinishOpenFree = _callFactory.Create<CallFinishOpenFree>();
            callFinishOpenFree.Id = chestId;
            callFinishOpenFree.Time = localServerTime;

            callFinishOpenFree.Call( (CallBase callObject) => {
                SendChestAnalytic("CHEST_OPEN__FREE", chestModel.templateId);

                RemoveChest(chestId, chestId, isFreeChest);

                var prizes = ((CallFinishOpenFree)callObject).prizes;

                if (successCallback != null) {
                    successCallback(prizes);
                }
            }, (CallBase callObject) => {
                CallChestErrorCallback(ErrorCodes.ResultCallError, errorCallback);
            });
        }

        /// <summary>
        /// Pays to skip the rest of a running timer.
        /// </summary>
        public void FinishOpenInstantly( string chestId, string chestInventoryIndex, OnChestSuccess successCallback, OnChestError errorCallback) {
            bool isFreeChest = false;
            var chestModel   = GetChest( chestId, out isFreeChest );

            if (chestModel == null) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidInstanceId, errorCallback);
                return;
            }

            if (!chestModel.isOpening) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidState, errorCallback);
                return;
            }

            var localNow = _serverTime.GetServerTime();
            // Valid only while startOpenTime <= now < finishOpenTime. Example: with start 10:00
            // and finish 11:00, 10:30 passes, and 11:00 fails with ChestsInvalidTime, while
            // FinishOpen accepts it.
            if (localNow < chestModel.startOpenTime || localNow >= chestModel.finishOpenTime) {
                CallChestErrorCallback(ErrorCodes.ChestsInvalidTime, errorCallback);
                return;
            }

            // The chest is known to be opening here, so both price paths in ValidateResources use
            // finishOpenTime minus now.
            var enoughResources = ValidateResources(chestModel);
            if (!enoughResources) {
                CallChestErrorCallback(ErrorCodes.ChestsNotEnoughResources, errorCallback);
                return;
            }

            var localServerTime      = _serverTime.GetServerTimestamp();
            var callFinishOpenInstantly = _callFactory.Create<CallFinishOpenInstantly>();
            callFinishOpenInstantly.Id = chestId;
            callFinishOpenInstantly.Time = localServerTime;

            callFinishOpenInstantly.Call( (CallBase callObject) => {
                var timeLeftSeconds = GetOpenTimeLeft(chestModel).TotalSeconds;
                SendChestAnalytic("CHEST_FINISH_OPEN_INMEDIATE", chestModel.templateId, timeLeftSeconds.ToString());

                RemoveChest(chestId, chestInventoryIndex, isFreeChest);

                var prizes = ((CallFinishOpenInstantly)callObject).prizes;

                if (successCallback != null) {
                    successCallback(prizes);
                }
            }, (CallBase callObject) => {
                CallChestErrorCallback(ErrorCodes.ResultCallError, errorCallback);
            });
        }

        /// <summary>
        /// Becomes negative once finishOpenTime has passed; the result is not clamped.
        /// </summary>
        public TimeSpan GetOpenTimeLeft( ChestDynamicModel chestModel ) {
            var now        = _serverTime.GetServerTime();
            return chestModel.finishOpenTime - now;
        }

        /// <summary>
        /// A running chest gets the time until finishOpenTime; an idle chest gets the template's
        /// full time_to_open, read as seconds. Example: time_to_open 7200 gives 2 hours.
        /// </summary>
        public TimeSpan GetOpenTimeLeft( ChestModel chestModel ) {

            var timeLeft = new TimeSpan();
            if (chestModel.data.isOpening)
                timeLeft = GetOpenTimeLeft(chestModel.data);
            else
                timeLeft = new TimeSpan(0, 0, chestModel.template.time_to_open);

            return timeLeft; 
        }

        /// <summary>
        /// Returns the premium price and also hands back the time left it was based on, measured as
        /// finishOpenTime minus now.
        /// </summary>
        public int GetOpenInstantlyPriceQuantity( ChestDynamicModel chestModel, out TimeSpan timeLeft ) {
            timeLeft   = GetOpenTimeLeft(chestModel);
            return GetOpenInstantlyPriceQuantity(timeLeft);
        }

        /// <summary>
        /// Same as the overload above but takes the warehouse model, so an idle chest is priced by
        /// its full template time.
        /// </summary>
        public int GetOpenInstantlyPriceQuantity( ChestModel chestModel, ref TimeSpan timeLeft ) {
            timeLeft   = GetOpenTimeLeft(chestModel);
            return GetOpenInstantlyPriceQuantity(timeLeft);
        }

        #region Analytics

        /// <summary>
        /// Sends a design event under the path Chest/Operations, with the template id as "type".
        /// </summary>
        private void SendChestAnalytic(string eventName, string chestType) {
            var path = new string[] { "Chest", "Operations" };
            var dict = new Dictionary<string, string>() {
                { "type", chestType },
            };

            var eventData = new DesignEvent(eventName, dict, path);
            _analyticsProvider.SendEvent(eventData);
        }

        /// <summary>
        /// Adds the remaining time as "time remaining". The value comes from TotalSeconds, so
        /// fractional seconds such as 90.5 can appear.
        /// </summary>
        private void SendChestAnalytic(string eventName, string chestType, string secondsRemaining) {
            var path = new string[] { "Chest", "Operations" };
            var dict = new Dictionary<string, string>() {
                { "type", chestType },
                { "time remaining", secondsRemaining },
            };

            var eventData = new DesignEvent(eventName, dict, path);
            _analyticsProvider.SendEvent(eventData);
        }

        #endregion Analytics



        /// <summary>
        /// Floors to whole seconds before converting the "time" resource to premium. Example: 90.9
        /// s becomes 90, and -0.2 s becomes -1.
        /// </summary>
        int GetOpenInstantlyPriceQuantity( TimeSpan timeLeft ) {
            var resources = _buildingsController.resources;
            var timeInSeconds = (int) Math.Floor(timeLeft.TotalSeconds);

            return resources.CalculateConversionToPremium( "time", timeInSeconds );
        }

        /// <summary>
        /// Id of the premium resource that the instant price is paid in.
        /// </summary>
        public string GetOpenInstantlyPriceResource() {
            var resources = _buildingsController.resources;
            return resources.GetPremiumId();
        }

        /// <summary>
        /// Requires now to be strictly after finishOpenTime, so at exactly finishOpenTime this
        /// returns false even though FinishOpen already accepts that moment.
        /// </summary>
        public bool IsReadyToBeOpened(ChestModel chest) {
            var now = _serverTime.GetServerTime();
            return chest.data.isOpening && now > chest.data.finishOpenTime;
        }

        /// <summary>
        /// Counts warehouse chests whose timer is still running. Chests that exist only in the free
        /// list are not iterated.
        /// </summary>
        public int GetChestOpeningCount() {
            var result = 0;

            foreach(var chest in _chestWarehouse) {
                if (chest.data.isOpening && !IsReadyToBeOpened(chest)) {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Compares the player's premium with the instant price; an equal amount passes. A chest
        /// found in the warehouse uses the ChestModel overload, which prices an idle chest by its
        /// template time. A chest found only in the free list uses finishOpenTime minus now.
        /// </summary>
        private bool ValidateResources(ChestDynamicModel chestModel) {
            var resources         = _buildingsController.resources;
            var playerPremium     = resources.GetPremium();
            TimeSpan timeLeft     = default(TimeSpan);
            var chest             = _chestWarehouse.Find(chestModel.id);
            var requiredPremium   = chest != null ? GetOpenInstantlyPriceQuantity(chest, ref timeLeft) : GetOpenInstantlyPriceQuantity(chestModel, out timeLeft);

            if (playerPremium < requiredPremium) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null errorCallback is ignored, so callers may omit it.
        /// </summary>
        private void CallChestErrorCallback( int errorCode, OnChestError errorCallback ) {
            if (errorCallback != null) {
                errorCallback(errorCode);
            }
        }

        /// <summary>
        /// Free chests take priority: if the id is in the free list, the warehouse is not consulted
        /// and isFreeChest is true. Returns null when the id is in neither.
        /// </summary>
        private ChestDynamicModel GetChest( string chestId, out bool isFreeChest ) {

            ChestDynamicModel model = _gameDynamicModel.GetFreeChest(chestId);

            if( model != null )
            {
                isFreeChest = true;
                return model;
            }

            isFreeChest = false;

            var chest   = _chestWarehouse.Find(chestId);

            if (chest != null) {
                model = chest.data;
            }

            return model;
        }

        /// <summary>
        /// Removes the inventory entry, by index, from the list that isFreeChest selects, then
        /// unregisters the warehouse entry by chest id.
        /// </summary>
        private void RemoveChest( string chestId, string chestInventoryIndex, bool isFreeChest ) {

            if ( isFreeChest ) 
            {
                _gameDynamicModel.RemoveFreeChest(chestInventoryIndex);
            } else 
            {
                _gameDynamicModel.RemovePlayerChest(chestInventoryIndex);
            }
            _chestWarehouse.Unregister(chestId);
        }
    }
}
