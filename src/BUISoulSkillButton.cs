/*
 * Updates a soul-skill button every frame from its unit's charge, cooldown and state. Update works
 * out a charge ratio and forces it to zero when the game, a stun, the tutorial or a pending
 * request blocks use. It then decides whether the button is enabled and sets the overlays for
 * stun, no target and death. Finally it chooses one of three displays: disabled, ready (with the
 * animator flag set) or charging (with a smoothed fill and a cooldown number). Awake must run
 * first to find the controller and animator.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BUISoulSkillButton : MonoBehaviour
{
    private enum ChargeMode
    {
        ChargingSkill,
        ChargingUnit,
        Ready,
    }
    
    public UnityEngine.UI.Image imgCharging;
    public UnityEngine.UI.Image imgChargingUnit;
    public UnityEngine.UI.Image imgIcon;
    public UnityEngine.UI.Image imgUnitIcon;
    public Button btn;
    public BSoulSkillModel skill;

    public List<ParticleSystem> activeParticleSystems;

    private RectTransform rectTransform;

    public Transform imgReadyGlow;
    public TextMeshProUGUI lblSkillName;
    public TextMeshProUGUI lblCooldown;
    public Image imgNoTarget;
    public Image imgStunned;

    [HideInInspector]
    public BSoulSkillChargeModel soulSkillCharge;

    /// <summary>
    /// Velocity state that Mathf.SmoothDamp carries between frames for the charging fill.
    /// </summary>
    private float currentVelocity;
    private float currentUnitVelocity;
    /// <summary>
    /// The ratio after blocking and capping, so always 0 to 1. It is exposed publicly and written
    /// each frame.
    /// </summary>
    public float chargePercent;

    private BGameControllerView gameController;

    private Animator animator;

    [HideInInspector]
    public bool tutorialLocked;

    public Image imgDead;

    /// <summary>
    /// Makes sure the soul-skill tutorial check fires at most once for this button.
    /// </summary>
    private bool triggeredSoulSkillTutorial;

	public Animator cantUseSoulSkillDialogAnimator;
	
	public TextMeshProUGUI lblDead;
	public TextMeshProUGUI lblNoTargetAvailable;

    public void ShowCantUseSoulSkillDialog()
	{
		cantUseSoulSkillDialogAnimator.gameObject.SetActive(true);
		cantUseSoulSkillDialogAnimator.SetTrigger("Show");
	}
	
    public void EnableParticles(bool enable)
    {
        foreach (var particleSystem in activeParticleSystems)
        {
            var emission = particleSystem.emission;
            emission.enabled = enable;
        }
    }

    public void Awake()
    {
        lblDead.text = Localization.Instance.GetText("Combat.SoulBtn.Dead");
        lblNoTargetAvailable.text = Localization.Instance.GetText("Combat.SoulBtn.NoTargetAvailable");
        gameController = FindObjectOfType<BGameControllerView>();
        animator = GetComponent<Animator>();
    }

    public virtual void Update()
    {
        BUISoulSkillButton view = this;
        BSoulSkillModel model = view.skill;
        Button button = view.btn;

        // Charge ratio. The float cast avoids integer division, so 45 charge against a cost of 60
        // gives 0.75 rather than 0.
        float valueArg = (float)soulSkillCharge._soulSkillAmount / model.owner.unitAsset.soulSkillCost;

        imgStunned.gameObject.SetActive(
            skill.owner.IsAlive() && valueArg >= 1 &&
            model.owner.IsStunned() &&
            !model.owner.unitAsset.canUseSoulSkillWhenStunned);

        // && binds tighter than ||, so reaching the activation limit on its own is enough to show
        // the no-target image.
        imgNoTarget.gameObject.SetActive(
            skill.owner.IsAlive() && valueArg >= 1 && 
            !model.hasTargets &&
            model.owner.GetSoulSkillCooldownCounterCountdown() <= 0 ||
            skill.owner.ReachedActivationLimit());

        // Zeroing the ratio makes every later check treat the skill as uncharged, so the fill
        // drops and the button cannot be pressed.
        if (gameController.state != BGameState.Playing ||
            (model.owner.IsStunned() && !model.owner.unitAsset.canUseSoulSkillWhenStunned) ||
            tutorialLocked ||
            gameController.battleModel.RequestingOwnSoulSkill()
        ) {
            valueArg = 0;
        }
        bool readyToUse = model.hasTargets;

        // check activation limit
        if (skill.owner.ReachedActivationLimit()) {
            valueArg = 0;
        }

        // cap it
        if (valueArg > 1f)
        {
            valueArg = 1f;
        }
        chargePercent = valueArg;

        float cooldownPercent = model.owner.GetSoulSkillCooldownCounterPercent();

        // The checks are ordered: the own team's soul turn in progress, a local pending request, a
        // multiplayer turn requesting a soul skill, then a posted request still counting down. The
        // first match disables the button.
        bool buttonEnabled = true;
        // check is it my soul turn
        if (gameController.activeTurn != null &&
             gameController.activeTurn.turn != null &&
             gameController.activeTurn.turn.skill.skillAsset.skillType == SkillType.Soul &&
             gameController.activeTurn.turn.owner.team == gameController.GetControlledTeamView().teamModel
        ) {
            buttonEnabled = false;
        } else if (gameController.battleModel.RequestingOwnSoulSkill()) {
            // is someone waiting to execute soul skill
            buttonEnabled = false;
        } else if (gameController.multiplayerController2 != null &&
                                 gameController.multiplayerController2.gameData.TurnsReady() &&
                                 gameController.multiplayerController2.gameData.PeekSelfTurn().RequestingSoulSkill()) {
            buttonEnabled = false;
        }
        else if (gameController.isMultiplayer && gameController.battleModel.postedSoulSkillRequestCountdown > 0) {
            buttonEnabled = false;
        }

        // check disable soul skill
        if (buttonEnabled && skill.owner.disableSoulSkillCount > 0) {
            var cooldown = model.owner.GetSoulSkillCooldownCounterCountdown();
            imgNoTarget.gameObject.SetActive(
                skill.owner.IsAlive() && valueArg >= 1 && cooldown <= 0 &&
                skill.owner.disableSoulSkillCount > 0); 
        }

        // Interactable only when enabled, alive, fully charged and fully cooled down.
        button.interactable = buttonEnabled && model.owner.IsAlive() && valueArg >= 1 && cooldownPercent >= 1;

        // The tutorial is offered only once, and only for Fighter_HeroicStrike at full charge
        // while the opposing team is alive.
        if (!triggeredSoulSkillTutorial && BNewTutorialManager.Instance != null && valueArg >= 1 && model.SkillCode == SkillCode.Fighter_HeroicStrike && model.owner.team.OtherTeam.IsAlive())
        {
            triggeredSoulSkillTutorial = true;
            if (BNewTutorialManager.Instance.FighterCanUseSoulSkill())
            {
                gameController.StartSoulSkillTutorial();
            }
            
        }

        imgDead.gameObject.SetActive(!model.owner.IsAlive());

        lblCooldown.text = string.Empty;
        if (!buttonEnabled || !model.owner.IsAlive())
        {
            imgCharging.fillAmount = 0;
            imgReadyGlow.gameObject.SetActive(false);
        } else if (valueArg >= 1 && cooldownPercent >= 1)
        {
            // Both ready branches set the animator flag. The glow appears only when the skill has
            // targets.
            if (readyToUse)
            {
                imgCharging.fillAmount = 0;
                imgReadyGlow.gameObject.SetActive(true);
                animator.SetBool("ReadyToUse", true);
            }
            else
            {
                imgCharging.fillAmount = 0;
                imgReadyGlow.gameObject.SetActive(false);
                animator.SetBool("ReadyToUse", true);
            }
        }
        else
        {
            if (valueArg < 1)
            {
                // Eases the fill toward the ratio over about 0.2 seconds, so a jump from 0.3 to
                // 0.75 is animated rather than instant.
                imgCharging.fillAmount = Mathf.SmoothDamp(imgCharging.fillAmount, valueArg, ref currentVelocity, 0.2f);
            }
            else
            {
                imgCharging.fillAmount = 0;
            }

            if (cooldownPercent < 1)
            {
                var cooldown = model.owner.GetSoulSkillCooldownCounterCountdown();
                // The label shows the countdown only while it is above zero, so a countdown of 0
                // leaves it blank.
                lblCooldown.text = cooldown > 0 ? cooldown.ToString() : string.Empty;
            }
            imgReadyGlow.gameObject.SetActive(false);
            animator.SetBool("ReadyToUse", false);
        }
    }
}
