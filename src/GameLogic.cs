/*
 * Runs the play loop: builds the core and three rings of cloud shields around a shared center,
 * turns taps into projectile hits, score and combo chains, and orbits the shields each frame. Game
 * state lives mostly in static fields of DestructionManager, GunLogic and ForcefieldLogic, which
 * are read and written here, and the title, paused and game-over flags gate input and movement.
 * LoadLevel must run before any shield is made, since it sets the center, radius and height the
 * shields are placed from. Long combos earn a forcefield whose tap starts a slow, grey time warp,
 * and enough hits inside it regrow lost shields.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System.Collections;
using System.Collections.Generic;

public class GameLogic : MonoBehaviour
{
    private int size;
    private float radius, height, fontSize;
    /// <summary>
    /// Per-layer on/off pattern of the 20 shield slots, read whenever shields are built or rebuilt.
    /// </summary>
    private bool[][] initialShields;
    /// <summary>
    /// Pixels per world unit: half the screen height over the camera's orthographic size, so a
    /// screen 1920 px tall with size 5 gives 192.
    /// </summary>
    private float worldToPixels;
    /// <summary>
    /// Orbit speed in degrees per second passed to RotateAround; the time warp uses a tenth of it.
    /// </summary>
    private float shieldSpeed = 15f;
    /// <summary>
    /// Radius in world units of the circle tested around a tap, so a tap near a projectile still
    /// hits it.
    /// </summary>
    private float hitBox = 0.4f;

    /// <summary>
    /// True while a combo or perfect counter is shown and its points are still to be paid out by
    /// ComboHightLight.
    /// </summary>
    private bool showCombo;
    /// <summary>
    /// Set during the 0.4 s after a combo is paid, so a new hit in that time does not overwrite the
    /// label before it hides.
    /// </summary>
    private bool showLastCombo;
    /// <summary>
    /// Number of hits that each followed the previous one within comboThreshold; the displayed
    /// multiplier is one more than this.
    /// </summary>
    private int comboCounter;
    private float lastHitTime;
    private float comboSignTimmer;
    public GameObject background;
    public GameObject backgroundBW;
    /// <summary>
    /// Points toward a forcefield; Update creates one when this reaches 8 and then resets it. It is
    /// not cleared when a combo ends, so shorter combos add up.
    /// </summary>
    private int comboForcefieldBonus;
    /// <summary>
    /// Number of perfects earned since the level loaded; every two of them raise by one the combo
    /// length needed for forcefield points.
    /// </summary>
    private int comboForcefieldBonusHandicap;

    /// <summary>
    /// Shared by the core and the shields, so changing its shader recolours all of them at once.
    /// </summary>
    private Material spriteMaterial;
    private Shader spriteDefaultShader;
    private Shader spriteBWShader;
    /// <summary>
    /// Indexed by [layer, slot]; a null slot is either a gap in the pattern or a shield that has
    /// been destroyed.
    /// </summary>
    private GameObject[,] shields;
    /// <summary>
    /// Scale factor of the core, reused by CreateForcefield to size the forcefield.
    /// </summary>
    private float coreScale;

    private void Start()
    {
        // InitStage at the end of Start relies on the material and UI references this sets up, so
        // it has to come first.
        InitGlobals();
        AlignBorders();

        //Перемасштабирование арта заднего фона, чтобы избежать темных полос по бокам при разном разрешении
        var bgBounds = background.GetComponent<SpriteRenderer>().bounds;
        // Target width is six units times the aspect ratio; at 1080×1920 that is 6 × 0.5625 =
        // 3.375, which is divided by the sprite's half-width to give the x scale.
        float bgExtents = 3f * 2 * Screen.width / Screen.height; //Половину высоты умножаем на два, чтобы получить полную высоту фона
        Vector3 bgScale = new Vector3(bgExtents / bgBounds.extents.x, 3 * 2 / bgBounds.extents.y, 1);
        background.transform.localScale = bgScale;
        bgBounds = backgroundBW.GetComponent<SpriteRenderer>().bounds;
        // The black-and-white background gets the same treatment, with 2.5 in place of 3.
        bgExtents = 2.5f * 2 * Screen.width / Screen.height;
        bgScale = new Vector3(bgExtents / bgBounds.extents.x, 2.5f * 2 / bgBounds.extents.y, 1);
        backgroundBW.transform.localScale = bgScale;

        size = 20;
        shields = new GameObject[3, size];
        initialShields = new bool[3][];
        // Two slots filled, then two empty, repeated over all 20 slots.
        initialShields[0] = new bool[] { true, true, false, false, true, true, false, false, true, true, false, false, true, true, false, false, true, true, false, false };
        // Cloned so that inverting layer 1 below leaves layers 0 and 2 untouched; layer 1 ends up
        // filled exactly where layer 0 has gaps.
        initialShields[1] = (bool[])initialShields[0].Clone();
        initialShields[2] = (bool[])initialShields[0].Clone();
        for (int i = 0; i < size; i++)
        {
            initialShields[1][i] = !initialShields[1][i];
        }        
        // Builds only the core; the shields are created when play starts from the title screen in
        // OnClick.
        InitStage();
    }

    private void Update()
    {
        // Taps and shield movement happen only during play; the combo payout and the Escape key
        // below are checked in every state.
        if ((!DestructionManager.gameOver) && (!DestructionManager.gamePaused) && (!DestructionManager.titleScreen))
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Every collider within hitBox of the tap is handled, so one tap can hit several
                // projectiles, and each one scores and counts toward the combo separately.
                Collider2D[] touches = Physics2D.OverlapCircleAll(worldPosition, hitBox);
                if (touches.Length > 0)
                {
                    foreach (Collider2D touch in touches)
                    {
                        if (touch.gameObject.name == "ForceField")
                        {
                            // Tapping the forcefield starts the slow time warp, clears the combo
                            // display and switches every shared-material sprite to the grey
                            // shader; RestoreStage reverts the shader and the background order.
                            DestructionManager.forceField.GetComponent<ForcefieldLogic>().StartTimeWarp();
                            DestructionManager.combo.SetActive(false);
                            showCombo = false;
                            spriteMaterial.shader = spriteBWShader;
                            backgroundBW.GetComponent<SpriteRenderer>().sortingOrder = -9;
                        }
                        if (touch.gameObject.tag == "projectile")
                        {
                            
                            touch.gameObject.GetComponent<BaseProjectileLogic>().BlowUp();
                            GunLogic.shots--;
                            // Points per projectile by mode: 15, 20 or 25 for modes 1 to 3, and 10
                            // for any other value, including 0.
                            switch (DestructionManager.mode) 
                            {
                                case (1):
                                    DestructionManager.score += 15;
                                    break;
                                case (2):
                                    DestructionManager.score += 20;
                                    break;
                                case (3):
                                    DestructionManager.score += 25;
                                    break;

                                default :
                                    DestructionManager.score += 10;
                                    break;
                            }
                            UpdateScore(DestructionManager.score);
                            // During the time warp, hits count toward a perfect instead of a
                            // combo, and lastHitTime is left unchanged.
                            if (ForcefieldLogic.timeWarp)
                            {
                                DestructionManager.combo.SetActive(true);
                                showCombo = true;
                                DestructionManager.perfectScore++;
                                // On reaching perfectTarget the counter restarts, missing shields
                                // regrow, 100 points are added and the forcefield is removed; the
                                // raised handicap makes later forcefields harder to earn.
                                if (DestructionManager.perfectScore == DestructionManager.perfectTarget)
                                {
                                    DestructionManager.perfect.SetActive(true);
                                    DestructionManager.perfectScore = 0;
                                    RegenShields();
                                    comboForcefieldBonusHandicap++;
                                    DestructionManager.score += 100;
                                    UpdateScore(DestructionManager.score);
                                    DestructionManager.forceField.GetComponent<ForcefieldLogic>().DestroyForcefield();
                                }
                            }
                            else
                            {
                                // A hit counts as a combo step only if it comes within
                                // comboThreshold seconds of the previous hit; the first hit of a
                                // chain just sets lastHitTime.
                                if (Time.time - lastHitTime <= DestructionManager.comboThreshold)
                                {
                                    comboCounter++;
                                    DestructionManager.comboTime.GetComponent<ShrinkingAnim>().StartAnim();
                                    if (!showLastCombo)
                                    {
                                        DestructionManager.combo.SetActive(true);
                                        DestructionManager.comboTime.SetActive(true);
                                        DestructionManager.combo.GetComponent<Text>().color = new Color(1.0f, 0.09f, 0.73f);
                                        // The label shows one more than comboCounter, so the
                                        // second quick hit reads Combo x2.
                                        DestructionManager.combo.GetComponent<Text>().text = "<i>Combo x" + (comboCounter + 1) + "</i>";
                                        showCombo = true;
                                    }
                                    // Integer division: with a handicap of 0 or 1 the thresholds
                                    // are 4, 5 and 6 or more. With handicap 0, counters 4, 5 and 6
                                    // add 2, 4 and 8 for totals of 2, 6 and 14, so the forcefield
                                    // first comes on the seventh quick hit, in this frame's check
                                    // below.
                                    if (comboCounter == 4 + comboForcefieldBonusHandicap / 2)
                                    {
                                        comboForcefieldBonus += 2;
                                    }
                                    else if (comboCounter == 5 + comboForcefieldBonusHandicap / 2)
                                    {
                                        comboForcefieldBonus += 4;
                                    }
                                    else if (comboCounter >= 6 + comboForcefieldBonusHandicap / 2)
                                    {
                                        comboForcefieldBonus += 8;
                                    }
                                }
                                // Updated only outside the time warp, so the combo window is
                                // measured from the last normal hit.
                                lastHitTime = Time.time;
                            }
                        }
                    }
                }
            }
            for (int layer= 0; layer < 3; layer++)
                for (int i = 0; i < size; i++)
                {

                    // Unity objects compare equal to null once destroyed, so shields destroyed
                    // elsewhere are skipped here.
                    if (shields[layer, i] != null)
                    {
                        var shield = shields[layer, i];
                        // Even layers turn one way and layer 1 the other; RotateAround takes its
                        // angle in degrees.
                        Vector3 rotationVector = layer % 2 == 0 ? Vector3.forward : Vector3.back;
                        if (ForcefieldLogic.timeWarp)
                        {
                            shield.transform.RotateAround(DestructionManager.center, rotationVector, Time.deltaTime * shieldSpeed * 0.1f);
                        }
                        else
                        {
                            shield.transform.RotateAround(DestructionManager.center, rotationVector, Time.deltaTime * shieldSpeed);
                        }
                        // RotateAround also turns the object itself, so its rotation is reset to
                        // keep each cloud upright while it orbits.
                        shield.transform.eulerAngles = Vector3.zero;
                    }
                }
            // Checked once per frame after all taps, so crossing 8 gives a single forcefield and
            // any points above 8 are dropped by the reset.
            if (comboForcefieldBonus >= 8)
            {
                comboForcefieldBonus = 0;
                CreateForcefield();
            }
        }
        // Fires once a chain has been quiet for longer than comboThreshold; ComboHightLight clears
        // showCombo before its first wait, so the coroutine starts only once per chain.
        if ((showCombo) && (Time.time - lastHitTime > DestructionManager.comboThreshold) && (!ForcefieldLogic.timeWarp))
        {
            StartCoroutine(ComboHightLight());
        }

        if (Input.GetKeyDown(KeyCode.Escape ))
        {
            // During play, Escape pauses and shows the ad banner; in any other state, including
            // paused, it saves the record, clears the stage and returns to the menu.
            if (!DestructionManager.gamePaused && !DestructionManager.gameOver && !DestructionManager.titleScreen)
            {

                DestructionManager.gamePaused = true;
                DestructionManager.pause.SetActive(true);
                DestructionManager.button.SetActive(true);
                DestructionManager.button.GetComponentInChildren<Text>().text = "Resume";
                Ads.Banner.Show();   
                
            }
            else
            {
                DestructionManager.titleScreen = true;
                GunLogic.time = -1;
                // Records are stored per difficulty under hiScorePrefabKey, which ChangeDifficulty
                // switches.
                if (DestructionManager.score > DestructionManager.hiScore)
                {
                    DestructionManager.hiScore = DestructionManager.score;
                    PlayerPrefs.SetInt(DestructionManager.hiScorePrefabKey, DestructionManager.hiScore);
                }
                foreach (GameObject proj in GameObject.FindGameObjectsWithTag("projectile"))
                {
                    Object.DestroyObject(proj);
                }
                // Destroying the core also removes any forcefield, which CreateForcefield parents
                // to it, so a time warp it started ends here; InitStage then builds a fresh core.
                ForcefieldLogic.timeWarp = false;
                RestoreStage();
                Object.DestroyObject(DestructionManager.core);
                InitStage();
                gameObject.GetComponent<TutorialLogic>().ReturnToMainMenu();
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Saves the score if it beats the stored record for the current difficulty, so a run in
        // progress is kept when the app closes.
        if (DestructionManager.score > DestructionManager.hiScore)
        {
            DestructionManager.hiScore = DestructionManager.score;
            PlayerPrefs.SetInt(DestructionManager.hiScorePrefabKey, DestructionManager.hiScore);
        }
    }
    private void InitGlobals()
    {
        //Вычисляем параметры дисплея для GUI
        DestructionManager.buttonWidth = Screen.width / 3;
        DestructionManager.buttonHeight = Screen.height / 20;
        worldToPixels = (Screen.height / 2.0f) / Camera.main.orthographicSize;
        DestructionManager.MySkin.button.fontSize = DestructionManager.GuiFontSize0;
        DestructionManager.MySkin.box.fontSize = DestructionManager.GuiFontSize1;
        DestructionManager.MySkin.label.fontSize = DestructionManager.GuiFontSize1;        
        // Provisional value; LoadLevel replaces it with the core's actual scale.
        coreScale = (Screen.height * 0.15f / 300.0f);

        // GameObject.Find does not return inactive objects, so each UI object is found and cached
        // in DestructionManager before it is hidden.
        DestructionManager.button = GameObject.Find("GoButton");

        DestructionManager.comboTime = GameObject.Find("ComboTime");
        DestructionManager.comboTime.SetActive(false);

        DestructionManager.combo = GameObject.Find("Combo");
        DestructionManager.combo.SetActive(false);

        DestructionManager.perfect = GameObject.Find("Perfect");
        DestructionManager.perfect.SetActive(false);

        DestructionManager.pause = GameObject.Find("Pause");
        DestructionManager.pause.SetActive(false);

        DestructionManager.mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        DestructionManager.mainCamera.enabled = false;

        DestructionManager.menuCamera = GameObject.Find("Menu Camera");


        //Подготовка шейдера
        spriteMaterial = Resources.Load("SpriteMaterial", typeof(Material)) as Material;
        // The grey shader is applied on a forcefield tap and the default is restored by
        // RestoreStage; setting the default here makes the shared material start in colour.
        spriteDefaultShader = Shader.Find("Sprites/Default");
        spriteBWShader = Shader.Find("Custom/BWShader");
        spriteMaterial.shader = spriteDefaultShader;
        // Escape sets the same -1 when returning to the title, and OnClick replaces it with
        // Time.time when play starts.
        GunLogic.time = -1;
    }

    // Center left and right borders to prevent shield escape
    private void AlignBorders()
    {
        var rightCollider = GameObject.Find("RightCollider").GetComponent<BoxCollider2D>();
        var leftCollider = GameObject.Find("LeftCollider").GetComponent<BoxCollider2D>();
        // Only the width is adapted; the height stays at 10.
        Vector2 newDimensions = new Vector2(2.2f, 10.0f);
        float phonescreenRatio = ((float)Screen.height / Screen.width); // around 1.777 (16:9)
        // Width grows with how tall the screen is: a ratio of 1.777 gives about 2.36, and a ratio
        // of 2.0 gives 3.29.
        float x = 4.15f * phonescreenRatio - 5.01f;
        newDimensions.x = x;
        rightCollider.size = newDimensions;
        leftCollider.size = newDimensions;
    }

    private void InitStage()
    {
        // Resets the run's counters and shows the stored record for the current difficulty, then
        // builds the core without shields.
        DestructionManager.mode = 0;
        DestructionManager.gameTime = 0.0f;
        DestructionManager.shotInterval = 1.0f;

        DestructionManager.hiScore = PlayerPrefs.GetInt(DestructionManager.hiScorePrefabKey, 0);
        UpdateHighScore(DestructionManager.hiScore);

        DestructionManager.score = 0;
        UpdateScore(DestructionManager.score);

        DestructionManager.shots = 0;

        LoadLevel(false);

    }

    /// <summary>
    /// Creates the core and derives radius, height and the ring center that CreateShield and
    /// RegenShields place shields from; withShields also builds all three rings.
    /// </summary>
    private void LoadLevel( bool withShields = true)
    {
        Sprite coreSprite = Resources.Load("Sprites/core", typeof(Sprite)) as Sprite;
        DestructionManager.core = new GameObject("core");
        var sr = DestructionManager.core.AddComponent<SpriteRenderer>();
        sr.sprite = coreSprite;
        DestructionManager.core.AddComponent<PolygonCollider2D>();

        var rb = DestructionManager.core.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0.0f;
        rb.mass = 0.0f;
        rb.isKinematic = true;

        var diameter = sr.bounds.size.y; 
        // The new core is still at scale 1, so dividing by its sprite height makes it 0.25 ×
        // cameraScale world units tall.
        float scaleCoefficient = DestructionManager.cameraScale * 0.25f / diameter;
        coreScale = scaleCoefficient;
        DestructionManager.core.transform.localScale = new Vector3(scaleCoefficient, scaleCoefficient, 1.0f);
        DestructionManager.core.AddComponent<CoreLogic>();

        // Read after scaling, so radius is a quarter of the core's height and height is 1.25 times
        // that; both set the ring distances.
        radius = sr.bounds.extents.y / 2.0f;
        height = radius * 1.25f;

        sr.material = spriteMaterial;

        // The ring center sits radius + 3.5 × height above y = -cameraScale, and coreOffset draws
        // the core slightly right of and below it.
        DestructionManager.center = new Vector3(0, -1.0f * DestructionManager.cameraScale + radius + height * 3.5f, 0);
        DestructionManager.coreOffset = new Vector3(0.2f * radius, -0.8f * radius, 0);
        DestructionManager.core.transform.position = DestructionManager.center + DestructionManager.coreOffset;
        DestructionManager.core.tag = "core";

        if (withShields)
        {
            shields = LoadShields(size);
           
        }
        // Progress from combos toward a forcefield starts over with each new core.
        GunLogic.shots = 0;
        comboForcefieldBonus = 0;
        comboForcefieldBonusHandicap = 0;
    }

    // Restart the game, destroying everything
    private void Restart()
    {
        DestructionManager.score = 0;
        DestructionManager.gameTime = 0.0f;
        DestructionManager.mode = 0;
        DestructionManager.shots = 0;
        GameObject[] gameObjects;
        gameObjects = GameObject.FindGameObjectsWithTag("projectile");
        for (var i = 0; i < gameObjects.Length; i++)
            Object.Destroy(gameObjects[i]);
        gameObjects = GameObject.FindGameObjectsWithTag("shield");
        for (var i = 0; i < gameObjects.Length; i++)
            Object.Destroy(gameObjects[i]);
        DestructionManager.gameOver = false;
        DestructionManager.shotInterval = 1.0f;
        UpdateScore(0);
        LoadLevel();
    }

    /// <summary>
    /// Builds all three rings from initialShields at their nominal angles and returns a new array;
    /// layerSize must not exceed the pattern length of 20.
    /// </summary>
    public GameObject[,] LoadShields(int layerSize)
    {
        var shields = new GameObject[3, layerSize];
        for (int i = 0; i < layerSize; i++)
        {
            if (initialShields[0][i])
                shields[0, i] = CreateShield(i, 0);
            else
                shields[0, i] = null;
        }
        for (int i = 0; i < layerSize; i++)
        {
            if (initialShields[1][i])
                shields[1, i] = CreateShield(i, 1);
            else
                shields[1, i] = null;
        }
        for (int i = 0; i < layerSize; i++)
        {    
            if (initialShields[2][i])
                shields[2, i] = CreateShield(i, 2);
            else
                shields[2, i] = null;
        }
        return shields;
    }

    // Создание части оболочки
    private GameObject CreateShield(int pos, int lvl, float offsetRad = 0)
    {

        Sprite shieldSprite = Resources.Load("Sprites/cloud1", typeof(Sprite)) as Sprite;
        // 2π over 20 slots gives 0.314 rad, or 18°, between neighbouring slots.
        float step = 2 * Mathf.PI / size;
        float dist = radius + height * 1.5f;

        // Distances from the center are r + 1.5h, r + 2.25h and r + 3h for layers 0, 1 and 2.
        switch(lvl)
        {
            case 0:
                break;
            case 1:
                shieldSprite = Resources.Load("Sprites/cloud2", typeof(Sprite)) as Sprite;
                dist += height * 0.75f;
                // Layer 1 orbits the opposite way, so its catch-up offset is mirrored.
                offsetRad *= -1;
                break;
            case 2:
                shieldSprite = Resources.Load("Sprites/cloud3", typeof(Sprite)) as Sprite;
                dist += 1.5f*height;
                break;
        }
        // RegenShields reads the slot back from this name starting at index 9, after the seven
        // characters of shield_ plus the layer digit and an underscore.
        var newShield = new GameObject("shield_" + lvl + "_" + pos);
        var sr = newShield.AddComponent<SpriteRenderer>();

        sr.sprite = shieldSprite;
        sr.material = spriteMaterial;
        // Sorting orders 3, 2 and 1 draw the inner ring over the outer ones.
        sr.sortingOrder = 3 - lvl;

        newShield.AddComponent<EdgeCollider2D>();
        var rb = newShield.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0.0f;
        rb.mass = 0.0f;

        // Sine for x and cosine for y put slot 0 straight above the center and advance clockwise;
        // slot 5, at 90°, lies directly to the right.
        var pos3d = new Vector3(dist * Mathf.Sin((pos * step + offsetRad)) + DestructionManager.center.x, dist * Mathf.Cos((pos * step + offsetRad)) + DestructionManager.center.y, 0);
        newShield.transform.position = pos3d;
        newShield.transform.parent = this.gameObject.transform;
        newShield.tag = "shield";
        var diameter = sr.bounds.size.y;
        //из диаметра выражаем нужный коэффициент масштаба
        float scaleCoefficient = DestructionManager.cameraScale * 0.06f / diameter; 
        newShield.transform.localScale = new Vector3(scaleCoefficient, scaleCoefficient, 1.0f);

        newShield.AddComponent<ShieldCollision>();
        return newShield;
    }
    private void RegenShields()
        {
        // Surviving shields are found by tag, so null and destroyed slots of the array are not
        // counted.
        var shieldList = GameObject.FindGameObjectsWithTag("shield");
        
        //если все щиты уничтожены, создаём их заново
        if (shieldList.Length==0)
        {
            for (int layer = 0; layer < 3; layer++)
                for (int i = 0; i < size; i++)
                {
                    // All shields are gone, so the full pattern is rebuilt at its nominal angles.
                    if (initialShields[layer][i])
                        shields[layer, i] = CreateShield(i, layer);
                    else
                        shields[layer, i] = null;

                }
        }
        else
        { 
        //если еще остались целые щиты, регенерируем недостающие, чтобы они догнали движение остальных.
        //чтобы определить отклонение от "нормы", сравниваем их вектора от центра - чтобы найти точный угол, используем первый найденный щит
            var shield = shieldList[0];
        float step = 2 * Mathf.PI / size;
        // For example, shield_2_15 gives slot 15.
        int pos = int.Parse(shield.name.Substring(9));

        Vector3 vecRelative = shield.transform.position - DestructionManager.center;

        Vector3 pos3dNorm = new Vector3(1 * Mathf.Sin(pos * step) + DestructionManager.center.x, 1 * Mathf.Cos(pos * step) + DestructionManager.center.y, 0);
        Vector3 vecRelativeNorm = pos3dNorm - DestructionManager.center;            
        // Vector3.Angle gives an unsigned angle in degrees between the shield's current direction
        // and the direction its slot started at; for example, 30° becomes 0.5236 rad.
        float angle=Vector3.Angle(vecRelative, vecRelativeNorm);
        float offsetRad = angle / 360 * 2 * Mathf.PI;
            
            Vector3 pos3dNew = new Vector3(1 * Mathf.Sin(pos * step + offsetRad) + DestructionManager.center.x, 1 * Mathf.Cos(pos * step + offsetRad) + DestructionManager.center.y, 0);
            Vector3 vecRelativeNew = pos3dNew - DestructionManager.center;
            float angleNew = Vector3.Angle(vecRelative, vecRelativeNew);

            // To find the sign, the nominal direction is turned by +offset; if that still misses
            // the shield by a rounded degree or more, the rings turned the other way and the
            // offset is negated.
            if (Mathf.RoundToInt(angleNew) != 0)
            {
                offsetRad *= -1;
            }
            // A shield of layer 1 turned the other way, and CreateShield mirrors the offset for
            // that layer, so the offset is taken back to the sense of layers 0 and 2.
            if (shield.name.Substring(7, 1) == "1")
            {
                offsetRad *= -1;
            }
            for (int layer = 0; layer < 3; layer++)
                for (int i = 0; i < size; i++)
                {
                    if (initialShields[layer][i])
                    {
                        // Only empty or destroyed slots are filled, so surviving shields keep
                        // their positions.
                        if (shields[layer, i] == null) 
                            shields[layer, i] = CreateShield(i, layer, offsetRad);
                    }
                    else
                        shields[layer, i] = null;

                }
        }
    }

    private void UpdateHighScore(int score)
    {
        // Found by name on every call; the label shows DestructionManager.hiScore.
        var label = GameObject.Find("HiScoreUI");
        Text scoreAsText = label.GetComponentInChildren<Text>();
        scoreAsText.text = "HI: " + DestructionManager.hiScore;

    }
    private void UpdateScore(int score)
    {
        // The label is looked up by name on every call.
        GameObject.Find("ScoreUI").GetComponent<Text>().text = score.ToString();
    }

    // Click button
    public void OnClick()
    {

        // The banner is shown only while paused, so any button press hides it.
        Ads.Banner.Hide();
        if (DestructionManager.titleScreen || DestructionManager.gamePaused)
        {
            // The title screen has only the core, so the shields are built here; resuming from
            // pause keeps the existing ones.
            if (DestructionManager.titleScreen)
            {
                shields = LoadShields(size);
            }
            DestructionManager.titleScreen = false;
            DestructionManager.gamePaused = false;
            // Set now so that the button reads Again? the next time it is shown, rather than
            // Resume.
            DestructionManager.button.GetComponentInChildren<Text>().text = "Again?";
            DestructionManager.button.SetActive(false);
            DestructionManager.pause.SetActive(false);
            // Marks when shooting begins, replacing the -1 set on the title screen.
            GunLogic.time = Time.time;
        }
        else
        {
            // Neither title nor paused means the button was pressed after game over, so the level
            // is rebuilt.
            Restart();
            DestructionManager.button.SetActive(false);
        }
    }

    public void ChangeDifficulty()
    {
        // Toggles between the two record keys, halving or doubling shotSpeedIncrement to match;
        // any key other than record is treated as the slow one and switches to record.
        if (DestructionManager.hiScorePrefabKey == "record")
        {
            DestructionManager.shotSpeedIncrement = DestructionManager.shotSpeedIncrement / 2;
            DestructionManager.hiScorePrefabKey = "recordSlow";
        }
        else
        {
            DestructionManager.shotSpeedIncrement = DestructionManager.shotSpeedIncrement * 2;
            DestructionManager.hiScorePrefabKey = "record";
        }
        // Shows the record saved for the newly chosen difficulty, or 0 if there is none.
        DestructionManager.hiScore = PlayerPrefs.GetInt(DestructionManager.hiScorePrefabKey, 0);
        UpdateHighScore(DestructionManager.hiScore);
    }

    //Начисляет очки за комбо и через паузу скрывает надписи
    private IEnumerator ComboHightLight()
    {
        // Keeps new hits from rewriting the combo label until the 0.4 s wait ends.
        showLastCombo = true;
        // Pays 10 per hit in the chain; a chain with comboCounter 3, which is four hits, adds 40.
        DestructionManager.score += (comboCounter + 1) * 10;
        comboCounter = 0;
        showCombo = false;
        UpdateScore(DestructionManager.score);
        yield return new WaitForSeconds(0.4f);
        showLastCombo = false;
        DestructionManager.combo.SetActive(false);
        // Also hides the perfect label shown when a time-warp perfect was reached.
        DestructionManager.perfect.SetActive(false);

    }

    public void CreateForcefield()
    {
        // Only one forcefield exists at a time: an existing one is healed instead of duplicated.
        DestructionManager.forceField = GameObject.Find("ForceField");
        if (DestructionManager.forceField != null)
        {
            DestructionManager.forceField.GetComponent<ForcefieldLogic>().RestoreHP();
        }
        else
        {
            // Named ForceField because Update recognises a tap on it by that name.
            DestructionManager.forceField = new GameObject("ForceField");
            SpriteRenderer srpre = DestructionManager.forceField.AddComponent<SpriteRenderer>();
            Sprite forceSprite = Resources.Load("Sprites/forcefield", typeof(Sprite)) as Sprite;
            srpre.sprite = forceSprite;
            srpre.sortingOrder = 10;
            srpre.color = Color.white;
            // Scaled relative to the core, so its size follows the core's.
            float scaleCoefficient = coreScale * 0.55f;
            DestructionManager.forceField.transform.localScale = new Vector3(scaleCoefficient, scaleCoefficient, 1.0f);
            DestructionManager.forceField.AddComponent<PolygonCollider2D>();
            var rb = DestructionManager.forceField.AddComponent<Rigidbody2D>();
            rb.gravityScale = 0.0f;
            rb.mass = 0.0f;
            rb.isKinematic = true;
            DestructionManager.forceField.AddComponent<EdgeCollider2D>();
            DestructionManager.forceField.AddComponent<ForcefieldLogic>();
            // Parented to the core so it moves with it and is destroyed with it; localPosition is
            // in the core's scaled space.
            DestructionManager.forceField.transform.SetParent(DestructionManager.core.transform);
            DestructionManager.forceField.transform.localPosition = new Vector3(0, 0.2f, 0);
        }
    }
    public void RestoreStage()
    {
        // Undoes the grey shader set on a forcefield tap and sends the black-and-white background
        // back to order -11.
        spriteMaterial.shader = spriteDefaultShader;
        backgroundBW.GetComponent<SpriteRenderer>().sortingOrder = -11;
    }

}
