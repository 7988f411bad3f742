/*
 * Fills an info panel in one of two ways: a plain item with name, description, icon, price and
 * buy/equip buttons, or a zombie with a character preview, minions, level-up progress, unlock
 * requirements and crafting ingredients. Stat rows are written either into one shared row (DNA and
 * stat upgrades) or into a fixed set of zombie stat rows, and each writer hides the other
 * container. The basic UpdateInfo overload calls Reset first, and the other two overloads build on
 * it. LateUpdate steps each visible preview character every frame through its updateFunction.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TG_InfoPanelController : MonoBehaviour{

	public Text nameText;
	public Text infoText;
    /// <summary>
    /// Parent for the ingredient icons that the zombie overload of UpdateInfo instantiates; Reset
    /// destroys every child it holds.
    /// </summary>
    public GameObject zombieIngredientsContainer;
    /// <summary>
    /// Instantiated once per ingredient; a TG_ZombieIngredientsIcon must sit on it or one of its
    /// children, or the zombie overload gets null.
    /// </summary>
    public GameObject zombieResourceIconPrefab;
	public Image iconImage;
	public Animator iconAnimator;
	public Button buyButton;
	public Text buyLabel;
	public Text moneyText;
	public Text moneyDiscountedText;
	public Text moneyStrikethroughText;
	public Text dnaText;
	public Text dnaDiscountedText;
	public Text dnaStrikethroughText;
	public Button equipButton;
	public Text equipText;

	public GameObject moneyIcon;    
    public GameObject dnaIcon;

    /// <summary>
    /// Header object shown with the ingredient list for unlocked zombies and hidden whenever that
    /// list is hidden.
    /// </summary>
    public GameObject reqText;

    public GameObject singleStatsContainer;
    /// <summary>
    /// The single row shared by UpdateDNAUpgradeInfo, UpdateStatUpgradeInfo and UpdateDNAStatInfo.
    /// </summary>
    public StatsGroup singleStatsGroup;

    public GameObject zombieStatsContainer;
    /// <summary>
    /// UpdateZombieStatInfo reads indices 0 to 4 in order as lifespan, speed, damage resistance,
    /// attack and infection, so at least five entries must be assigned.
    /// </summary>
    public List<StatsGroup> zombieStatsGroup;
    /// <summary>
    /// Set to 1 at the end of the zombie overload of UpdateInfo.
    /// </summary>
    public      Scrollbar               scrollBar;

    public GameObject infoPanelObject;
    /// <summary>
    /// Its anchored Y is set to 0 by the basic UpdateInfo overload whenever new content is shown.
    /// </summary>
    public RectTransform scrollContainer;

    /// <summary>
    /// One display row: label, current value, arrow and next value. It is serializable so its Text
    /// references can be assigned in the inspector.
    /// </summary>
    [System.Serializable]
    public class StatsGroup{
        public Text statsNameText;
        public Text statsOriginalStatsText;
        public Text statsNewStatsText;
        public Text arrowPointer;
    }

    [Header("Zombie Info")]
    public Transform zombiePreviewContainer;
    [SerializeField]
    TG_CharacterZombieCommon commonZombieObject;
    /// <summary>
    /// The FRAME-type preview instance. It is destroyed before a new one is made and by Reset, so
    /// at most one lives at a time through this field.
    /// </summary>
    GameObject specialZombieObject;

    [SerializeField]
    TG_CharacterZombieCommon minionSolo, minionOne, minionTwo;
    public TG_SpecialZombieLevelupUi zombieLevelupUI;

    [SerializeField]
    GameObject unlockRequirementPanel;
    [SerializeField]
    Text unlockRequirementText;

    public TG_ZombieLevelupPopup levelUpPopup;

    /// <summary>
    /// Calls updateFunction with the frame's delta time on each preview whose GameObject is active;
    /// hidden previews are not advanced.
    /// </summary>
    public void LateUpdate(){
        if (commonZombieObject.gameObject.activeSelf) {
            commonZombieObject.updateFunction(Time.deltaTime);
        }

        if (minionSolo.gameObject.activeSelf) {
            minionSolo.updateFunction(Time.deltaTime);
        }
        if (minionOne.gameObject.activeSelf)
        {
            minionOne.updateFunction(Time.deltaTime);
        }
        if (minionTwo.gameObject.activeSelf)
        {
            minionTwo.updateFunction(Time.deltaTime);
        }

    }

    /// <summary>
    /// Scrolls content back to the top by setting anchored Y to 0, keeping the X from
    /// localPosition. Then it calls Reset, which hides every section and clears the texts, before
    /// writing name and info.
    /// </summary>
    public void UpdateInfo(string name, string info,Sprite icon=null, RuntimeAnimatorController anim=null){
        scrollContainer.anchoredPosition = new Vector2(scrollContainer.localPosition.x,0);
        Reset();
		nameText.text = name;
		infoText.text = info;
		// Unity's implicit bool on a Sprite is false for null, so passing no icon hides the image.
		// Passing one also hides the zombie preview and level-up UI so the two displays never
		// overlap.
		if (icon)
		{
            iconImage.gameObject.SetActive(true);
            commonZombieObject.gameObject.SetActive(false);
            zombieLevelupUI.gameObject.SetActive(false);

			iconImage.gameObject.SetActive(true);
			iconImage.sprite = icon;
			// Resizes the image to the sprite's own pixel size, so icons of different sizes keep
			// their proportions.
			iconImage.SetNativeSize();
		}
		else
		{
			iconImage.gameObject.SetActive(false);
		}
		// With no controller the animator is only disabled, not cleared, so the controller from an
		// earlier call stays assigned but stops driving the icon.
		if (anim != null)
		{
			AssignIconAnim(anim);
		}
		else
		{
			iconAnimator.enabled = false;
		}
	}

    /// <summary>
    /// Plain-item overload: it removes any zombie preview, lays out the basics through the simpler
    /// overload, then sets up the price and the buy and equip buttons. An empty label leaves its
    /// button hidden.
    /// </summary>
    public void UpdateInfo(string name, string info, Sprite icon, int price, TG_Static.PriceType priceType, string buyLabelText = "", string equipLabelText = "", bool isUnlock =true, RuntimeAnimatorController anim = null)
    {
        if (specialZombieObject != null)
        {
            Destroy(specialZombieObject);
        }
        commonZombieObject.gameObject.SetActive(false);
        zombieLevelupUI.gameObject.SetActive(false);

        UpdateInfo(name, info, icon, anim);
        // Locked items are tinted opaque black so the icon shows as a silhouette; unlocked ones
        // show their normal colours.
        iconImage.color = isUnlock ? Color.white : new Color(0, 0, 0, 1);

        // MONEY shows the money text and icon; every other price type falls to the DNA pair.
        if (priceType == TG_Static.PriceType.MONEY)
        {
            moneyText.gameObject.SetActive(true);
            dnaText.gameObject.SetActive(false);

            moneyIcon.SetActive(true);
            dnaIcon.SetActive(false);
        }
        else
        {
            moneyText.gameObject.SetActive(false);
            dnaText.gameObject.SetActive(true);

            moneyIcon.SetActive(false);
            dnaIcon.SetActive(true);
        }

        //For displaying button to put it on to the buy label
        if (buyLabelText != string.Empty)
        {
            buyButton.gameObject.SetActive(true);

            // A non-zero price is shown beside the label, so the label is left-aligned to make
            // room for it.
            if (price != 0)
            {
                buyLabel.alignment = TextAnchor.MiddleLeft;
                if (priceType == TG_Static.PriceType.MONEY)
                {
                    moneyText.text = price.ToString();

                }
                else
                {
                    dnaText.text = price.ToString();
                }

                

				// The button can be pressed only if the price fits the remaining currency of that
				// type. For example, price 500 with 300 remaining makes it non-interactable and
				// greys the icon; 300 remaining and price 300 allows it.
				if (priceType == TG_Static.PriceType.MONEY)
				{
					bool isInteractable = price <= TG_Static.gameData.GetRemainingMoney();

					buyButton.interactable = isInteractable;
					moneyIcon.GetComponent<Image>().color = isInteractable? new Color(1, 1, 1, 1) : Color.grey;
				}
				else
				{
					bool isInteractable = price <= TG_Static.gameData.GetRemainingDNA();

					buyButton.interactable = isInteractable;
					dnaIcon.GetComponent<Image>().color = isInteractable ? new Color(1, 1, 1, 1) : Color.grey;
				}
			}
            else
            {
                // A zero price is treated as free: the price text and currency icon are cleared
                // and the label is centred on the button.
                if (priceType == TG_Static.PriceType.MONEY)
                {
                    moneyText.text = string.Empty;
                    moneyIcon.SetActive(false);
                }
                else
                {
                    dnaText.text = string.Empty;
                    dnaIcon.SetActive(false);
                }
                
                buyLabel.alignment = TextAnchor.MiddleCenter;
            }

			

            buyLabel.text = buyLabelText;
        }
        else
        {
            // With an empty buy label the button stays hidden, whatever the price.
            buyButton.gameObject.SetActive(false);
        }

        //For Changing text on the equip button
        if (equipLabelText != string.Empty)
        {
            // The equip button is interactable only when isUnlock is true. With an empty equip
            // label it keeps the hidden state Reset gave it.
            equipButton.gameObject.SetActive(true);
            equipText.text = equipLabelText;

            if (isUnlock)
                equipButton.interactable = true;
            else
                equipButton.interactable = false;
        }

    }

    /// <summary>
    /// Zombie overload: it picks a preview by sprite type, places minions, shows level-up progress,
    /// and then shows either the unlock requirements (locked) or the stats, ingredients and buttons
    /// (unlocked). Reset runs through the basic overload only for COMMON and FRAME sprite types.
    /// </summary>
    public void UpdateInfo(TG_SO_ZombieData zombieData, TG_SpecialZombiePanel zombiePanel){
        iconImage.gameObject.SetActive(false);

        TG_ZombieSaveData saveData = TG_Static.gameData.GetZombieSaveData(zombieData.zombieType);

        string nameString   = zombieData.zombieName;
        string infoString   = zombieData.description;

        TG_CharStateSpawn_Minion<TG_CharacterZombieType> zombieMinionState = null;

        // IsSubclassOf is false for the exact generic type itself, so only spawn states of a
        // derived class are treated as minion spawners.
        if(zombieData.GetSpawnState != null && zombieData.GetSpawnState.GetType().IsSubclassOf(typeof(TG_CharStateSpawn_Minion<TG_CharacterZombieType>))){
            zombieMinionState = (TG_CharStateSpawn_Minion<TG_CharacterZombieType>)zombieData.GetSpawnState;
        }

        string createLabel      = TG_Static.localizer.DirectLocalization("labUI/create");
        // The equip button is labelled unequip when the zombie is already equipped, and equip
        // otherwise.
        string equipLabel       = saveData.isEquiped? TG_Static.localizer.DirectLocalization("labUI/unequip") : TG_Static.localizer.DirectLocalization("labUI/equip");

        moneyText.gameObject.SetActive(false);

        // COMMON zombies reuse the scene preview; FRAME zombies get a freshly instantiated prefab.
        // Any other sprite type skips both, and the previews and the basic overload's reset are
        // left untouched.
        if (zombieData.zombieSpriteType == TG_Static.ZombieSpriteType.COMMON)
        {
            UpdateInfo(nameString, infoString, null);

            if (specialZombieObject != null)
            {
                Destroy(specialZombieObject);
            }

            // A lone minion shifts the main preview to x = 0.15, keeping its y and z. Two or more
            // minions, or none, centre it at zero.
            if (zombieMinionState != null){
                if(zombieMinionState.minionCount > 1){
                    commonZombieObject.transform.localPosition = Vector3.zero;
                }else{
                    commonZombieObject.transform.localPosition = new Vector3(0.15f,commonZombieObject.transform.localPosition.y,commonZombieObject.transform.localPosition.z);
                }
            }else{
                commonZombieObject.transform.localPosition = Vector3.zero;
            }

            commonZombieObject.gameObject.SetActive(true);

            commonZombieObject.characterData = zombieData;
            commonZombieObject.InitLabAnim(saveData.isLocked);

        }else if(zombieData.zombieSpriteType == TG_Static.ZombieSpriteType.FRAME){
            UpdateInfo(nameString, infoString, null);
            commonZombieObject.gameObject.SetActive(false);
            if (specialZombieObject != null)
            {
                Destroy(specialZombieObject);
            }

            // The prefab root must carry a TG_CharacterZombie, since characterData and InitLabAnim
            // are set through GetComponent below.
            specialZombieObject = Instantiate(zombieData.charaPrefab, zombiePreviewContainer);

            if (zombieMinionState != null)
            {
                if (zombieMinionState.minionCount > 1)
                {
                    specialZombieObject.transform.localPosition = Vector3.zero;
                }
                else
                {
                    specialZombieObject.transform.localPosition = new Vector3(0.15f, specialZombieObject.transform.localPosition.y, specialZombieObject.transform.localPosition.z);
                }
            }
            else
            {
                specialZombieObject.transform.localPosition = Vector3.zero;
            }
           

            specialZombieObject.GetComponent<TG_CharacterZombie>().characterData = zombieData;
            specialZombieObject.GetComponent<TG_CharacterZombie>().InitLabAnim(saveData.isLocked);
        }

        // Minion data comes from the first entry of minionsType only, so every minion preview
        // shows that one type.
        if (zombieMinionState != null)
        {
            TG_SO_ZombieData minionData = TG_Static.specialZombieDict[zombieMinionState.minionsType[0]];
            // Only two slots exist for several minions, so a count of 3 or more still shows
            // minionOne and minionTwo with the same data.
            if (zombieMinionState.minionCount > 1)
            {
                minionSolo.gameObject.SetActive(false);
                minionOne.gameObject.SetActive(true);
                minionTwo.gameObject.SetActive(true);

                minionOne.characterData = minionData;
                minionOne.InitLabAnim(saveData.isLocked);
                minionTwo.characterData = minionData;
                minionTwo.InitLabAnim(saveData.isLocked);
            }
            else
            {
                minionSolo.gameObject.SetActive(true);
                minionOne.gameObject.SetActive(false);
                minionTwo.gameObject.SetActive(false);

                minionSolo.characterData = minionData;
                minionSolo.InitLabAnim(saveData.isLocked);
            }
            
        }
        else{
            minionSolo.gameObject.SetActive(false);
            minionOne.gameObject.SetActive(false);
            minionTwo.gameObject.SetActive(false);
        }

        // Progress is shown as level + 1: a saved level of 2 appears as level 3. The next-level
        // cost is looked up for the saved level.
        if (!TG_ZombieLevelUpManager.CheckIfZombieLevelIsMax(saveData)){
            zombieLevelupUI.gameObject.SetActive(true);
            zombieLevelupUI.ShowLevelupProgress();

            int currentLevel = saveData.level;
            int currentCount = TG_ZombieLevelUpManager.GetZombieCurrentCount(zombieData);
            int nextLevelCost = TG_ZombieLevelUpManager.GetZombieCostToLevelup(zombieData, saveData.level);
            zombieLevelupUI.UpdateZombieLevelUpUI(currentLevel + 1,currentCount,nextLevelCost,saveData.isLocked);
        }else{
            zombieLevelupUI.gameObject.SetActive(true);
            zombieLevelupUI.ShowMaxLevelUI(saveData.level + 1);
        }

        

        // Locked zombies show the requirement panel instead of ingredients, buy and equip.
        if (saveData.isLocked){
            reqText.SetActive(false);
            zombieIngredientsContainer.SetActive(false);

            buyButton.gameObject.SetActive(false);
            equipButton.gameObject.SetActive(false);

            unlockRequirementPanel.gameObject.SetActive(true);

            //send unique mission name
            if(zombieData.isUnique){
                unlockRequirementText.text = string.Empty;
                // Unique zombies take their requirement from their mission description. If no
                // mission is found, a placeholder is shown.
                TG_UniqueZombieMissionData zombieMission = TG_Static.missionLibrary.GetUniqueZombieMissionByType(zombieData.zombieType);

                if(zombieMission != null){
                    unlockRequirementText.text = zombieMission.GetDesc();
                }else{
                    unlockRequirementText.text = "?????";
                }

            }else{
                unlockRequirementText.text = string.Empty;
                // Adds one line per required DNA: the localized template with its placeholder
                // replaced by the DNA name in a colour tag, ended by a newline. An empty
                // requirement array leaves the text empty.
                for(int i=0;i<zombieData.dnaRequirement.Length;i++){
                    TG_Dna.DNA dnaRequired = TG_Static.dnaUpgradeList.GetDNAFromDNAType(zombieData.dnaRequirement[i]);

                    string dnaName = "<color=#AEEA00FF>" + dnaRequired.dnaName + "</color>";
                    string textString  = TG_Static.localizer.ChallengeLocalization("PURCHASE_DNA");
                    textString = textString.Replace("[ADDITIONAL_KEY]", dnaName);
                    unlockRequirementText.text += textString + "\n";
                }
            }

        }else{
            unlockRequirementPanel.gameObject.SetActive(false);

            // The same max-level check as above chooses whether the stat rows show a next-level
            // value.
            if (TG_ZombieLevelUpManager.CheckIfZombieLevelIsMax(saveData))
            {
                UpdateZombieStatInfo(zombieData, true);
            }
            else
            {
                UpdateZombieStatInfo(zombieData);
            }

            // Restores the normal tint, undoing the black silhouette that the price overload may
            // have left.
            iconImage.color = Color.white;
            reqText.SetActive(true);
            zombieIngredientsContainer.SetActive(true);

            int ingredientCount = zombieData.ingredients.Count;

            //if zombie got ingredients
            if (ingredientCount > 0)
            {
                // Starts true and turns false as soon as any ingredient is short. For example,
                // needing 3 and owning 2 sets it false and marks that icon insufficient.
                bool canBuy = true;

                //instantiate all the ingredients
                for (int i = 0; i < ingredientCount; i++)
                {

                    TG_ZombieIngredientsIcon zombieIcon = Instantiate(zombieResourceIconPrefab, zombieIngredientsContainer.transform, false).GetComponentInChildren<TG_ZombieIngredientsIcon>();
                    TG_ZombieIngredient zombieIngredient = zombieData.ingredients[i];

                    TG_ZombieSaveData zombieIconSaveData = TG_Static.gameData.GetZombieSaveData(zombieIngredient.type);

                    bool isSufficient;
                    if (zombieIconSaveData.counter < zombieIngredient.num)
                    {
                        canBuy = false;
                        isSufficient = false;
                    }
                    else
                    {
                        isSufficient = true;
                    }
                    // Each ingredient is pictured by the first front head sprite of that
                    // ingredient's zombie type.
                    Sprite ingredientSprite = TG_Static.GetZombieByType(zombieIngredient.type).headFrontNormalSprites[0];
                    zombieIcon.Init(ingredientSprite, zombieIngredient.num, isSufficient, !zombieIconSaveData.isLocked);

                    // zombieIngredient is declared inside the loop, so each lambda captures its
                    // own ingredient, not the last one.
                    zombieIcon.goToZombieIngredientsButton.onClick.AddListener(() => { zombiePanel.ClickZombieUI(zombieIngredient.type, false); });

                    TG_SO_ZombieData zombieSO = TG_Static.GetZombieByType(zombieIngredient.type);
                    // The craft shortcut shows only when zombiePanel reports that this ingredient
                    // zombie can itself be crafted. After a click, that check runs again to hide
                    // or keep the button.
                    zombieIcon.craftZombieIngredientsButton.gameObject.SetActive(zombiePanel.CheckZombieIngredients(zombieSO));

                    zombieIcon.craftZombieIngredientsButton.onClick.AddListener(() => { zombiePanel.InfoBuyButtonDownFunction(zombieSO); zombieIcon.craftZombieIngredientsButton.gameObject.SetActive(zombiePanel.CheckZombieIngredients(zombieSO)); });

                    // Puts the owned count in front of whatever numText holds after Init. If it
                    // holds 3 and 2 are owned, it reads 2/3.
                    string numString = zombieIconSaveData.counter + "/" + zombieIcon.numText.text;
                    zombieIcon.numText.text = numString;
                    zombieIcon.icon.SetNativeSize();
                }

                buyButton.gameObject.SetActive(true);
                buyLabel.text = createLabel;
                buyLabel.alignment = TextAnchor.MiddleCenter;
                // This branch only runs for unlocked zombies, so isLocked is false here and the
                // button follows canBuy.
                if (canBuy && !saveData.isLocked)
                {
                    buyButton.interactable = true;
                }
                else
                {
                    buyButton.interactable = false;
                }
            }
            else
            {
                // With no ingredients the list and its header are hidden, and the buy button keeps
                // its earlier state.
                reqText.SetActive(false);
                zombieIngredientsContainer.SetActive(false);
            }

            equipText.text = equipLabel;
            equipButton.gameObject.SetActive(true);
            equipButton.interactable = !saveData.isLocked;
        }

        // Moves the scrollbar to its value-1 end after the content has been rebuilt.
        scrollBar.value = 1;
    }

    /// <summary>
    /// Shows one DNA bonus as current versus next level. Each listed type has a fixed increment per
    /// level and an optional unit suffix.
    /// </summary>
    public void UpdateDNAUpgradeInfo(TG_Dna.DNA dna, bool isMaxLevel = false){
       
        zombieStatsContainer.SetActive(false);
        singleStatsContainer.SetActive(true);
        
                                                
        singleStatsGroup.statsNameText.gameObject.SetActive(true);
        singleStatsGroup.statsNewStatsText.gameObject.SetActive(true);
        singleStatsGroup.statsOriginalStatsText.gameObject.SetActive(true);
        singleStatsGroup.arrowPointer.gameObject.SetActive(true);

        // Stays false for the eight listed types. Any other type sets it, and only the label is
        // shown.
        bool isExcepted = false;        

        string combinedString = string.Empty;
        string preview = string.Empty;
        string prevalue = string.Empty;
        string postValue = string.Empty;

        float addValue = 0;

        preview = dna.dnaPreviewText;

        switch(dna.dnaType){
            case TG_DnaType.ADRENALINE_RUSH:
                addValue = 0.05f;
                postValue = string.Empty;
                isExcepted = false;
                break;
            case TG_DnaType.THICK_SKINNED:
                addValue = 25;
                isExcepted = false;
                break;
            case TG_DnaType.TOUGH_JAW:
                addValue = 10;
                isExcepted = false;
                break;
            case TG_DnaType.MUMMIFICATION:
                addValue = 2;
                postValue = "s";
                isExcepted = false;
                break;
            case TG_DnaType.HYPER_SALIVATION:
                addValue = 5;
                postValue = "%";
                isExcepted = false;
                break;
            case TG_DnaType.GOLD_DIGGER:
                addValue = 5;
                isExcepted = false;
                break;
            case TG_DnaType.SHARPER_EYESIGHT:
                addValue = 0.2f;
                isExcepted = false;
                break;
            case TG_DnaType.HYPER_MUTATION:
                addValue = 5;
                postValue = "%";
                isExcepted = false;
                break;
            default:
                isExcepted = true;
                break;
        }

        // Current is level × increment and next is (level + 1) × increment, both rounded to two
        // decimals to hide float noise. For example, HYPER_SALIVATION at level 3 gives "+15%" then
        // "+20%"; ADRENALINE_RUSH at level 3 gives "+0.15" then "+0.2".
        prevalue = "+" + System.Math.Round(TG_DnaManager.GetDnaLevel(dna.dnaType) * addValue,2) + postValue + "  ";
        string postvalueString = "  +" + System.Math.Round((TG_DnaManager.GetDnaLevel(dna.dnaType)+1) * addValue,2) + postValue;

        // At max level only the current value stays, and the arrow and next value are blanked.
        if (!isExcepted){
            if (!isMaxLevel)
            {
                combinedString = "<color=white>" + prevalue + "</color><color=yellow> -> </color><color=#00ff2c>" + postvalueString + "</color>";

                singleStatsGroup.statsOriginalStatsText.text = prevalue.ToString();
                singleStatsGroup.statsNewStatsText.text = postvalueString.ToString();
                singleStatsGroup.arrowPointer.text = "->";

            }
            else
            {
                combinedString = "<color=white>" + prevalue + "</color>";

                singleStatsGroup.statsOriginalStatsText.text = prevalue.ToString();
                singleStatsGroup.statsNewStatsText.text = string.Empty;
                singleStatsGroup.arrowPointer.text = string.Empty;
            }
        }else{
            combinedString = string.Empty;

            singleStatsGroup.statsOriginalStatsText.text = string.Empty;
            singleStatsGroup.statsNewStatsText.text = string.Empty;
            singleStatsGroup.arrowPointer.text = string.Empty;
        }

        singleStatsGroup.statsNameText.text = preview;
    }

    /// <summary>
    /// Shows one stat upgrade as current versus next value, using a fixed formula per type on the
    /// saved upgrade level. A type not matched below leaves all three texts empty.
    /// </summary>
    public void UpdateStatUpgradeInfo(TG_StatsUpgrade statData,bool isMaxLevel = false){

        zombieStatsContainer.SetActive(false);
        singleStatsContainer.SetActive(true);

        singleStatsGroup.statsNameText.gameObject.SetActive(true);
        singleStatsGroup.statsNewStatsText.gameObject.SetActive(true);
        singleStatsGroup.statsOriginalStatsText.gameObject.SetActive(true);
        singleStatsGroup.arrowPointer.gameObject.SetActive(true);


        string combinedString = string.Empty;
        string preview = string.Empty;
        string prevalue = string.Empty;
        string postValue = string.Empty;

        if (statData.type == TG_StatsUpgradeType.DAMAGE_RESISTANCE){
            preview = statData.statPreviewText;
            // Number and string are added left to right, so the arithmetic finishes before "x" is
            // appended. For example, level 4 gives 1.4x and then 1.5x.
            prevalue = TG_Static.
                gameData.statsUpgradeDataList[TG_StatsUpgradeType.DAMAGE_RESISTANCE]*0.1f+1+"x";

            postValue = (TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.DAMAGE_RESISTANCE] + 1) * 0.1f+1 + "x";
        }

        if(statData.type == TG_StatsUpgradeType.LIFESPAN){
            preview = statData.statPreviewText;
            // Half a second per level: level 3 shows 1.5s, then 2s.
            prevalue = TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.LIFESPAN] * 0.5f + "s";
            postValue = (TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.LIFESPAN] + 1) * 0.5f + "s";
        }

        if(statData.type == TG_StatsUpgradeType.INFECTION_CHANCE){
            preview = statData.statPreviewText;
            // 10 + level × 4 is integer addition done before concatenation: level 2 shows 18%,
            // then 22%.
            prevalue = 10 + TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.INFECTION_CHANCE] * 4 + "%";
            postValue = 10 + (TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.INFECTION_CHANCE] + 1) * 4 + "%";
        }

        if(statData.type == TG_StatsUpgradeType.SPEED){
            preview = statData.statPreviewText;
            // Speed has no base and no unit: level 5 shows 0.5, then 0.6.
            prevalue = (TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.SPEED] * 0.1f).ToString();
            postValue = ((TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.SPEED]+1) * 0.1f).ToString();
        }

        if(statData.type == TG_StatsUpgradeType.ATTACK){
            preview = statData.statPreviewText;
            // Same multiplier as damage resistance: level 0 shows 1x, then 1.1x.
            prevalue = (TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.ATTACK] * 0.1f+1).ToString() + "x";
            postValue = ((TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.ATTACK] + 1) * 0.1f + 1).ToString() + "x";
        }

        if (statData.type == TG_StatsUpgradeType.MUTATION_CHANCE)
        {
            preview = statData.statPreviewText;
            // A base of 5 plus one per level: level 3 shows 8%, then 9%.
            prevalue = 5 +  TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.MUTATION_CHANCE] * 1 + "%";
            postValue = 5 + (TG_Static.gameData.statsUpgradeDataList[TG_StatsUpgradeType.MUTATION_CHANCE] + 1) * 1 + "%";
        }

        //only add arrow pointers when next level is not max
        if (!isMaxLevel)
        {
            combinedString = "<color=white>"+ prevalue + "</color><color=yellow> -> </color><color=#00ff2c>" + postValue+"</color>";


            singleStatsGroup.statsOriginalStatsText.text = prevalue.ToString();
            singleStatsGroup.statsNewStatsText.text = postValue.ToString();
            singleStatsGroup.arrowPointer.text = "->";
        }
        else
        {
            combinedString = "<color=white>" + prevalue + "</color>";

            singleStatsGroup.statsOriginalStatsText.text = prevalue.ToString();
            singleStatsGroup.statsNewStatsText.text = string.Empty;
            singleStatsGroup.arrowPointer.text = string.Empty;
        }


        singleStatsGroup.statsNameText.text = preview;
    }

    /// <summary>
    /// Fills the five zombie stat rows from the stats at the saved level and at the next level, and
    /// swaps the single-stat container for the zombie container.
    /// </summary>
    public void UpdateZombieStatInfo(TG_SO_ZombieData zombieData, bool isMaxLevel = false)
    {
        singleStatsContainer.SetActive(false);
        singleStatsGroup.statsNameText.gameObject.SetActive(false);
        singleStatsGroup.statsNewStatsText.gameObject.SetActive(false);
        singleStatsGroup.statsOriginalStatsText.gameObject.SetActive(false);
        singleStatsGroup.arrowPointer.gameObject.SetActive(false);

        zombieStatsContainer.SetActive(true);

        string combinedString = string.Empty;

        TG_StatsModifier.ZOMBIE_STATS currentStats = new TG_StatsModifier.ZOMBIE_STATS();
        TG_StatsModifier.ZOMBIE_STATS targetLevelStats = new TG_StatsModifier.ZOMBIE_STATS();

        //get the current zombie Level
        int currentLevel = TG_Static.gameData.zombieSaveDataList[zombieData.zombieType].level;
        // The target level is computed even at max level; its stats are simply not shown then.
        int targetLevel = TG_Static.gameData.zombieSaveDataList[zombieData.zombieType].level + 1;

        //get the current level stats first
        currentStats = TG_StatsModifier.CalculateZombieStats(zombieData, currentLevel);
        targetLevelStats = TG_StatsModifier.CalculateZombieStats(zombieData, targetLevel);


        // Each row's label is localized, and its values go through ProcessZombieStatString for
        // rounding and the max-level layout.
        combinedString = TG_Static.localizer.DirectLocalization("popUpZombieLevelUp/lifespanName");
        zombieStatsGroup[0].statsNameText.text = combinedString;
        ProcessZombieStatString(isMaxLevel, currentStats.lifeSpan, targetLevelStats.lifeSpan, zombieStatsGroup[0],"s");

        combinedString = TG_Static.localizer.DirectLocalization("popUpZombieLevelUp/speedName");
        zombieStatsGroup[1].statsNameText.text = combinedString;
        ProcessZombieStatString(isMaxLevel, currentStats.moveSpeed, targetLevelStats.moveSpeed, zombieStatsGroup[1]);

        combinedString = TG_Static.localizer.DirectLocalization("popUpZombieLevelUp/damageResistanceName");
        zombieStatsGroup[2].statsNameText.text = combinedString;
        ProcessZombieStatString(isMaxLevel, currentStats.health, targetLevelStats.health, zombieStatsGroup[2]);

        combinedString = TG_Static.localizer.DirectLocalization("popUpZombieLevelUp/attackName");
        zombieStatsGroup[3].statsNameText.text = combinedString;
        ProcessZombieStatString(isMaxLevel, currentStats.attackDamage, targetLevelStats.attackDamage, zombieStatsGroup[3]);

        combinedString = TG_Static.localizer.DirectLocalization("popUpZombieLevelUp/infectionName");
        zombieStatsGroup[4].statsNameText.text = combinedString;
        // A chance of zero or less shows 0% on both sides, even if the next level would have a
        // positive chance.
        if (currentStats.infectionChance <= 0){
            ProcessZombieStatString(isMaxLevel, 0,0, zombieStatsGroup[4],"%");
        }else{
            // The chance is stored as a fraction and multiplied by 100 for display: 0.25 shows as
            // 25%.
            ProcessZombieStatString(isMaxLevel, currentStats.infectionChance * 100, targetLevelStats.infectionChance* 100, zombieStatsGroup[4], "%");
        }
        


       

    }

    /// <summary>
    /// Shows a DNA effect as a multiplier of 1 + level × 0.1 for five types, and as a percentage of
    /// 5 + level for HYPER_MUTATION. Any other type leaves the value texts empty. Unlike
    /// UpdateDNAUpgradeInfo, the values are not rounded.
    /// </summary>
    public void UpdateDNAStatInfo(TG_Dna.DNA dna, bool isMaxLevel = false)
    {

        zombieStatsContainer.SetActive(false);
        singleStatsContainer.SetActive(true);


        singleStatsGroup.statsNameText.gameObject.SetActive(true);
        singleStatsGroup.statsNewStatsText.gameObject.SetActive(true);
        singleStatsGroup.statsOriginalStatsText.gameObject.SetActive(true);
        singleStatsGroup.arrowPointer.gameObject.SetActive(true);

        string combinedString = string.Empty;
        string preview = string.Empty;
        string prevalue = string.Empty;
        string postValue = string.Empty;

        if (dna.dnaType == TG_DnaType.THICK_SKINNED)
        {

            preview = dna.dnaPreviewText;
            // For example, level 2 shows 1.2x, then 1.3x.
            prevalue = (1 + TG_DnaManager.GetDnaLevel(TG_DnaType.THICK_SKINNED)*0.1f)  + "x";
            postValue = (1 + (TG_DnaManager.GetDnaLevel(TG_DnaType.THICK_SKINNED)+1) * 0.1f) + "x";
        }
        else if(dna.dnaType == TG_DnaType.MUMMIFICATION){
            preview = dna.dnaPreviewText;
            prevalue = (1+ TG_DnaManager.GetDnaLevel(TG_DnaType.MUMMIFICATION) * 0.1f) + "x";
            postValue = (1 + (TG_DnaManager.GetDnaLevel(TG_DnaType.MUMMIFICATION) + 1) * 0.1f) + "x";

        }
        else if(dna.dnaType == TG_DnaType.HYPER_SALIVATION){
            preview = dna.dnaPreviewText;
            prevalue = (1+TG_DnaManager.GetDnaLevel(TG_DnaType.HYPER_SALIVATION) * 0.1f) + "x";
            postValue = (1+(TG_DnaManager.GetDnaLevel(TG_DnaType.HYPER_SALIVATION) + 1) * 0.1f) + "x";
        }
        else if(dna.dnaType == TG_DnaType.ADRENALINE_RUSH){
            preview = dna.dnaPreviewText;
            prevalue = (1+TG_DnaManager.GetDnaLevel(TG_DnaType.ADRENALINE_RUSH) * 0.1f) + "x";
            postValue = (1+(TG_DnaManager.GetDnaLevel(TG_DnaType.ADRENALINE_RUSH)+1) * 0.1f) + "x";
        }
        else if(dna.dnaType == TG_DnaType.TOUGH_JAW){
            preview = dna.dnaPreviewText;
            prevalue = (1+TG_DnaManager.GetDnaLevel(TG_DnaType.TOUGH_JAW) * 0.1f) + "x";
            postValue = (1+(TG_DnaManager.GetDnaLevel(TG_DnaType.TOUGH_JAW)+1) * 0.1f) + "x";
        }
        else if(dna.dnaType == TG_DnaType.HYPER_MUTATION){
            preview = dna.dnaPreviewText;
            // Integer addition runs before "%" is appended: level 4 shows 9%, then 10%.
            prevalue = 5 + TG_DnaManager.GetDnaLevel(TG_DnaType.HYPER_MUTATION) * 1+ "%";
            postValue = 5 + (TG_DnaManager.GetDnaLevel(TG_DnaType.HYPER_MUTATION) + 1) * 1 + "%";
        }


        // At max level only the current value remains, and the arrow and next value are cleared.
        if (!isMaxLevel){
            combinedString = "<color=white>" + prevalue + "</color><color=yellow> -> </color><color=#00ff2c>" + postValue + "</color>";

            singleStatsGroup.statsOriginalStatsText.text = prevalue.ToString();
            singleStatsGroup.statsNewStatsText.text = postValue.ToString();
            singleStatsGroup.arrowPointer.text = "->";
        }
        else{
            combinedString = "<color=white>" + prevalue + "</color>";

            singleStatsGroup.statsOriginalStatsText.text = prevalue.ToString();
            singleStatsGroup.statsNewStatsText.text = string.Empty;
            singleStatsGroup.arrowPointer.text = string.Empty;
        }

        

        singleStatsGroup.statsNameText.text = preview;
    }

	/// <summary>
	/// Rounds both values to two decimals before writing them with the unit, so 3.456 becomes 3.46.
	/// At max level only the current value is shown and the arrow and next value are cleared.
	/// </summary>
	public string ProcessZombieStatString(bool isMaxLevel,float currentStat, float targetStat, StatsGroup statGroup, string unitName=""){
		string combinedString = string.Empty;

		currentStat = (float)System.Math.Round(currentStat, 2);
		targetStat = (float)System.Math.Round(targetStat, 2);

        if (!isMaxLevel){
            statGroup.statsOriginalStatsText.text = currentStat.ToString() + unitName;
            statGroup.arrowPointer.text = "->";
            statGroup.statsNewStatsText.text = targetStat.ToString() + unitName;
        }else{
            statGroup.statsOriginalStatsText.text = currentStat.ToString() + unitName;
            statGroup.arrowPointer.text = string.Empty;
            statGroup.statsNewStatsText.text = string.Empty;
        }

		return combinedString;
	}

	/// <summary>
	/// Returns the panel to a blank state before new content is added. Passing false for clearText
	/// keeps the name and description text.
	/// </summary>
	public void Reset(bool clearText=true){
        // Hides both stat containers and the shared row's parts; each stat method turns on only
        // the one it uses.
        singleStatsContainer.SetActive(false);
        singleStatsGroup.statsNameText.gameObject.SetActive(false);
        singleStatsGroup.statsNewStatsText.gameObject.SetActive(false);
        singleStatsGroup.statsOriginalStatsText.gameObject.SetActive(false);
        singleStatsGroup.arrowPointer.gameObject.SetActive(false);

        
        zombieStatsContainer.gameObject.SetActive(false);

        unlockRequirementPanel.SetActive(false);

        // Destroys the FRAME preview and hides the COMMON one, so no preview from the previous
        // selection stays visible.
        if (specialZombieObject != null)
        {
            Destroy(specialZombieObject);
        }
        commonZombieObject.gameObject.SetActive(false);
        zombieLevelupUI.gameObject.SetActive(false);

        if (clearText) {
            nameText.text = string.Empty;
            infoText.text = string.Empty;
        }

		buyButton.gameObject.SetActive(false);
		// Buttons are made interactable again so each caller starts from the same state before
		// applying its own rule.
		buyButton.interactable = true;

        dnaText.text = string.Empty;
        dnaIcon.SetActive(false);

        moneyText.text = string.Empty;
        moneyIcon.SetActive(false);

		equipButton.gameObject.SetActive(false);
		equipButton.interactable = true;
        
        // Unity defers Destroy to the end of the frame, so old ingredient icons still exist
        // alongside any created later in the same frame.
        foreach (Transform child in zombieIngredientsContainer.transform)
        {
            Destroy(child.gameObject);
        }

        zombieIngredientsContainer.SetActive(false);
        reqText.SetActive(false);

        // Minion previews are hidden here; only the zombie overload turns them back on.
        minionSolo.gameObject.SetActive(false);
        minionOne.gameObject.SetActive(false);
        minionTwo.gameObject.SetActive(false);
    }

	/// <summary>
	/// Assigns the controller and enables the animator together, so a newly set controller starts
	/// playing on the icon.
	/// </summary>
	void AssignIconAnim(RuntimeAnimatorController anim)
	{
		iconAnimator.runtimeAnimatorController = anim;
		iconAnimator.enabled = true;
	}
}
