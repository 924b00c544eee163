/// <summary>
/// Double-dispatch visitor with one Visit overload per foundation type, letting callers handle each
/// kind without casts.
/// </summary>
public interface IFoundationVisitor
{
    void Visit(Actor actor);
    void Visit(CombatActor actor);
    void Visit(Block block);
    void Visit(Unit unit);
    void Visit(Collectible collectible);
    void Visit(AbilityEffect effect);
    void Visit(UnitAttackEffect effect);
    void Visit(UnitCreationEffect effect);
    void Visit(UnitHealingEffect effect);
}
