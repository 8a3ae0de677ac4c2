/*
 * Binds GachaSpinSystem as one shared instance whose injected fields the container fills.
 */
using Zenject;
using UnityEngine;

namespace zaltanix.game
{
	public class DIGachaInstaller : MonoInstaller<DIGachaInstaller>
	{
		public override void InstallBindings ()
		{
			Container.Bind<zaltanix.gacha.GachaSpinSystem>().AsSingle();
		}
	}
}
