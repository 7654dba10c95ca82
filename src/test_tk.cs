/*
 * A Unity test component that loads a wallpaper and a character SpriteStudio object, registers
 * touch areas on named parts of the wallpaper, and drives the sprite and input managers once per
 * frame. OnGUI draws buttons that re-add or remove both sprites and run Analyze on a wallpaper
 * part, and it logs any button name the input manager reports as pressed. m_sprite being non-null
 * marks the pair as currently loaded.
 */
using UnityEngine;

public class test_tk : MonoBehaviour {

    CSpriteStudioObject m_sprite;

    int frame;
    int anime_no;

    void Start() {
        // -1 leaves the frame rate at the platform default, so the frame counter reflects the
        // update rate actually reached.
        Application.targetFrameRate = -1;
        Util.Init();

		// 通常のスプライトの設定
		SpriteStudioManager.AddSpriteStudio("2_a/wallpaper_01_Control", false);
        SpriteStudioManager.m_IsEnableAnalyze = false;
        m_sprite = SpriteStudioManager.AddSpriteStudio("character_unity/unitychan_3head_Control", false);
        m_sprite.Update();  // loads its file: SetPos and SetScale need the root it makes
        m_sprite.SetPos(0, -200, 0);
        m_sprite.SetScale(0.3f, 0.3f);
        CSpriteStudioObject a = SpriteStudioManager.GetSpriteStudio("2_a/wallpaper_01_Control");
        // Named wallpaper parts become touch areas; the text parts pass 1.5 and the buttons pass
        // 1.0 as the second argument.
        a.AddTouchRect("mtxt_cmd_215", 1.5f, true);
        a.AddTouchRect("mtxt_cmd_216", 1.5f, true);
        a.AddTouchRect("mtxt_cmd_217", 1.5f, true);
        a.AddTouchRect("mtxt_cmd_218", 1.5f, true);
        a.AddTouchRect("mtxt_cmd_219", 1.5f, true);
        a.AddTouchRect("mtxt_cmd_220", 1.5f, true);
        a.AddTouchRect("mtxt_cmd_221", 1.5f, true);
        a.AddTouchRect("mtxt_cmd_222", 1.5f, true);
        a.AddTouchRect("L_btn", 1.0f, true);
        a.AddTouchRect("R_btn", 1.0f, true);
        a.AddTouchRect("btn_info", 1.0f, true);
        a.AddTouchRect("btn_return", 1.0f, true);
        frame = 0;
    }

    void Update() {
        // Spriteの更新
        SpriteStudioManager.UpdateBefore();
        SpriteStudioManager.UpdateAfter();

        //input
        InputManager.update();

        // Counts Update calls; OnGUI shows the running total in its box.
        frame++;
    }


    private void OnGUI() {
        GUI.Box(new Rect(10, 10, 100, 40), "frame:" + frame);
        if (GUI.Button(new Rect(10, 100, 150, 40), "スプライト表示")) {
            // The null check keeps repeated presses from adding a second copy of the pair.
            if (m_sprite == null) {
                SpriteStudioManager.AddSpriteStudio("2_a/wallpaper_01_Control", false);
                m_sprite = SpriteStudioManager.AddSpriteStudio("character_unity/unitychan_3head_Control", false);
                m_sprite.Update();
                m_sprite.SetPos(0, -200, 0);
                m_sprite.SetScale(0.3f, 0.3f);
            }
        }
        if (GUI.Button(new Rect(10, 150, 150, 40), "スプライト非表示")) {
            // The wallpaper is removed by its name and the character by its object reference;
            // clearing m_sprite lets the show button add them again.
            if (m_sprite != null) {
                SpriteStudioManager.RemoveSpriteStudio("2_a/wallpaper_01_Control");
                SpriteStudioManager.RemoveSpriteStudio(m_sprite);
                m_sprite = null;
            }
        }
        if (GUI.Button(new Rect(10, 200, 150, 40), "領域テスト")) {
            CSpriteStudioObject obj = SpriteStudioManager.GetSpriteStudio("2_a/wallpaper_01_Control");
            obj.Analyze("sttxt_page_R");
        }

        // An empty name means no button went down.
        if (InputManager.get_button_name_down() != string.Empty) {
            Debug.Log("touch:" + InputManager.get_button_name_down());
        }
    }

}
