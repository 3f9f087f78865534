using UnityEngine;

/// <summary>
/// A potion or treat put into the garden from the inventory (prefabs/ai/toy/&lt;id&gt;): the first
/// cat that touches it eats it, which starts the effect (MeowBehaviour.Eat...), and it is gone.
/// </summary>
public class PotionItem : FoodItem
{
	public EffectConfig effect;

	public override void foodItemEffect(MeowBehaviour context)
	{
		// Two cats reaching it in the same frame: only the first eats it.
		if (!enabled)
		{
			return;
		}
		enabled = false;
		base.foodItemEffect(context);
		switch (effect)
		{
			case EffectConfig.CHILI:
				context.EatChili();
				break;
			case EffectConfig.CARROT:
				context.EatCarrot();
				break;
			case EffectConfig.DOG:
				context.EatDogPotion();
				break;
			case EffectConfig.BIGGER:
				context.EatBigPotion();
				break;
			case EffectConfig.SPRING_WALK:
				context.EatSpringPotion();
				break;
			case EffectConfig.EXOTIC:
				context.EatExotic();
				break;
			case EffectConfig.CANDY:
				context.EatCandy();
				break;
		}
		Destroy(gameObject);
	}
}
