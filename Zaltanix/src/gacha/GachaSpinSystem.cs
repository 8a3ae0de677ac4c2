/*
 * Validates and launches a gacha spin. LaunchSpin checks the static spin definition in a fixed
 * order: it must exist, be active, be inside its date window, and the player must hold enough of
 * the cost resource. The first failing check is reported as an error code. Only then does it
 * resolve a CallSpinLaunch from the container and send it, passing the server's prizes, or
 * ResultCallError, to the caller.
 */
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.calls;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game;
using Zenject;

namespace zaltanix.gacha {
	public class GachaSpinSystem {

		public delegate void OnSpinSuccess( GachaPrizesModel[] prizes );
		public delegate void OnSpinError(int errorCode);

		[Inject] 
		DiContainer _zenject;

		[Inject]
		IGameStaticModel _gameStaticModel;

		[Inject]
		ServerTimeController _serverTime;

		[Inject]
		UserController _userController;


		public void LaunchSpin( string spinId, OnSpinSuccess spinSuccessCallback, OnSpinError spinErrorCallback ) {

			var spinStaticModel = _gameStaticModel.GetGachaSpin(spinId);
			if (spinStaticModel == null) {
				CallSpinErrorCallback(ErrorCodes.SpinNotFound, spinErrorCallback);
				return;
			}
			if (!spinStaticModel.active) {
				CallSpinErrorCallback(ErrorCodes.SpinNotActive, spinErrorCallback);
				return;
			}
			var now = _serverTime.GetServerTime();
			// The window includes start_date and excludes end_date. Example: a spin ending at
			// 18:00 is rejected at 18:00 exactly.
			if (now < spinStaticModel.start_date || now >= spinStaticModel.end_date) {
				CallSpinErrorCallback(ErrorCodes.SpinInvalidDate, spinErrorCallback);
				return;
			}
			// Only compares amounts; nothing is deducted here.
			var playerQuantity = _userController.GetResourceAmount(spinStaticModel.resource);
			if (playerQuantity < spinStaticModel.amount) {
				CallSpinErrorCallback(ErrorCodes.SpinNotEnoughResources, spinErrorCallback);
				return;
			}

			// The call object is resolved from the container at launch time rather than injected
			// as a field.
			var spinLaunch = _zenject.Resolve<CallSpinLaunch>();
			spinLaunch.spin = spinId;

			spinLaunch.Call( (CallBase callBase) => {
				var call = (CallSpinLaunch)callBase;

				if (spinSuccessCallback != null) {
					spinSuccessCallback( call.prizes );
				}
			}, (CallBase callObject) => {
				CallSpinErrorCallback(ErrorCodes.ResultCallError, spinErrorCallback);
			});


		}

		/// <summary>
		/// A null spinErrorCallback is ignored.
		/// </summary>
		private void CallSpinErrorCallback( int errorCode, OnSpinError spinErrorCallback ) {
			if (spinErrorCallback != null) {
				spinErrorCallback(errorCode);
			}
		}
	}
}
