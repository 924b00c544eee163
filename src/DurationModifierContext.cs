/// <summary>
/// While active, watches the runner for newly added modifier contexts. Each timed context whose
/// modifier passes CanAffectModifier gets SetEffectivenessFactor with the duration modifier's name
/// and ScaleFactor. Contexts already on the runner when modification begins are not touched. Cancel
/// and end both unsubscribe after the base call, and a null runner skips both subscribing and
/// unsubscribing.
/// </summary>
public class DurationModifierContext : ModifierContext
{
	public DurationModifier DurationModifier { get { return Modifier as DurationModifier; } }

	public override void BeginModification(Actor runner)
	{
		base.BeginModification(runner);
		HandleBeginModification(runner);
	}

	private void HandleBeginModification(Actor runner)
	{
		if (runner == null)
		{
			return;
		}

		runner.ModifierContextAdded += RunnerModifierContextAdded;
	}

	private void RunnerModifierContextAdded(Actor runner, ModifierContext context)
	{
		TimedModifierContext timedModifierContext = context as TimedModifierContext;
		if (runner == null || timedModifierContext == null || !DurationModifier.CanAffectModifier(context.Modifier))
		{
			return;
		}

		timedModifierContext.SetEffectivenessFactor(DurationModifier.name, DurationModifier.ScaleFactor);
	}

	public override void CancelModification(Actor runner)
	{
		base.CancelModification(runner);
		HandleCancelModification(runner);
	}

	private void HandleCancelModification(Actor runner)
	{
		if (runner == null)
		{
			return;
		}

		runner.ModifierContextAdded -= RunnerModifierContextAdded;
	}

	public override void EndModification(Actor runner)
	{
		base.EndModification(runner);
		HandleCancelModification(runner);
	}
}
