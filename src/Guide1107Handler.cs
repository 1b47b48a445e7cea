/*
 * Cutscene guide step that, after the base completion, resumes the paused battle and starts the
 * round exchange.
 */
using UnityEngine;

public class Guide1107Handler : Guide.CutsceneGuide
{
    public Guide1107Handler(uint guide_id)
        : base(guide_id)
    {

    }

    public override void OnBegin()
    {
        base.OnBegin();
    }

    public override void FinishGuide()
    {
        base.FinishGuide();
        BattleController.Instance().Resume();
        BattleController.Instance().RoundExchangeDoStart();
    }
}
