using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EnemyTests {
	[Fact]
	public void KillingShotRemovesTheEnemyLeavesItsRagdollAndCountsOnce () {
		Engine.Clear ("Scene1");
		EnemyHealth.counter = 0;
		var enemy = new GameObject ("Enemy");
		enemy.transform.position = new Vector3 (3, 0, 4);
		var health = enemy.AddComponent<EnemyHealth> ();
		health.enemyRagdoll = new GameObject ("Ragdoll");
		Engine.Frame (0.1f);
		enemy.SendMessage ("ApplyDamage", 60f);
		Engine.Frame (0.1f);
		Assert.True (enemy);
		Assert.Equal (40, health.hitPoints);
		enemy.SendMessage ("ApplyDamage", 60f);
		enemy.SendMessage ("ApplyDamage", 60f);
		Engine.Frame (0.1f);
		Assert.False (enemy);
		Assert.Single (Engine.objects, o => o.name == "Ragdoll(Clone)" && o.transform.position.x == 3 && o.transform.position.z == 4);
		Assert.Equal (1, EnemyHealth.counter);
	}
}
