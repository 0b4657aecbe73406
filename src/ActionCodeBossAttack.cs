/// <summary>
/// Attack parameters plus boss settings; CreateAction builds an ActionBossAttack instead of a plain
/// attack.
/// </summary>
public class ActionCodeBossAttack : ActionCodeAttack {
    // boss
    public ActionCodeBoss bossParam;
    public ActionCodeBossAttack()
        : base() {
    }
    public override ActionBase CreateAction() {
        return (new ActionBossAttack(this));
    }
}
