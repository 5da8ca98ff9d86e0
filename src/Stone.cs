/*
 * Stone is a Missle that acts once, on its first collision. On that collision it spawns scaled
 * smoke and damages the dragon head chosen by the first three letters of the hit collider's name.
 * It then plays a weapon or dragon sound, bursts into 4 to 6 fading clones and calls Remove. The
 * fading flag keeps this from running twice. Reinit turns the component and BombcrushHolder back
 * on, the same two things the fragments switch off.
 */
using UnityEngine;

public class Stone : Missle {

    public int weaponSound = -1;

	public override void Reinit(GameObject prefab)
    {
        GetComponent<Stone>().enabled = true;
        if (BombcrushHolder)
        {
            BombcrushHolder.gameObject.SetActive(true);
        }
        base.Reinit(prefab);
    }

    public override void OnCollisionEnter2D(Collision2D collision)
    {
        if (!fading)
        {
            if (Smoke != null)
            {
                GameObject s = PoolManager.Instance.Get(Smoke);
                s.transform.position = transform.position + new Vector3(0f, 0f, -5f);
                // Smoke scale is 0.2 times sizeFactor, cut to 30% on level 0; with sizeFactor 1 on
                // level 0 each axis is 0.06.
                s.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f) * sizeFactor * (mGUI.Instance.Level == 0 ? 0.3f : 1f);
            }
            // Prefixes map Top to 0, Bac to 1, Bot to 2 and Fro to 3; damage is applied only when
            // headToHit ends up non-negative.
            if (collision.transform.name.Substring(0, 3) == "Top")
                headToHit = 0;
            else if (collision.transform.name.Substring(0, 3) == "Bac")
                headToHit = 1;
            else if (collision.transform.name.Substring(0, 3) == "Bot")
                headToHit = 2;
            else if (collision.transform.name.Substring(0, 3) == "Fro")
                headToHit = 3;
            if (headToHit >= 0)
                DragonContoller.Instance.Damage(damage, headToHit);
            // On level 0 any hit also unblocks the last head and wakes the dragon.
            if (mGUI.Instance.Level == 0)
            {
                DragonContoller.Instance.unblockLastHead = true;
                DragonContoller.Instance.WakeUpDragon();
            }
            if (weaponSound >= 0)
            {
                mAudioManager.Instance.WeaponAttack(weaponSound);
            }
            else
            {
                mAudioManager.Instance.PlayDragon(4);
            }
            fading = true;
            // The loop bound is redrawn each pass, but because it is always 4, 5 or 6, between 4
            // and 6 fragments are made.
            for (int i = 0; i < Random.Range(4, 7); i++)
            {
                // Fragments are clones of this stone, so they carry its children; the bombcrush,
                // SpeedUp child and collider are switched off so a fragment cannot hit again.
                GameObject go = Instantiate(this.gameObject);
                // Fragment scale is 0.4 to 0.6 of this stone's x scale, e.g. 0.5 to 0.3.
                float factor = Random.Range(0.4f, 0.6f) * transform.localScale.x;
                go.transform.localScale = new Vector3(factor, factor, 1f);
                if (go.GetComponent<Stone>().BombcrushHolder)
                {
                    go.GetComponent<Stone>().BombcrushHolder.gameObject.SetActive(false);
                }
                go.GetComponent<Collider2D>().enabled = false;
                // The direction has x in -1..1 and y in 1..1.5, and speed is 2 to 4, so fragments
                // always spray upward, up to 6 units/s vertically.
                go.GetComponent<Rigidbody2D>().velocity = (new Vector2(Random.Range(-1f, 1f), Random.Range(1f, 1.5f))) * Random.Range(2f, 4f);
                go.GetComponent<Rigidbody2D>().gravityScale = 1f;
                go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, -5f);
                go.AddComponent<Fade>().time = 1f;
                go.GetComponent<Stone>().enabled = false;
                if (go.transform.FindChild("SpeedUp"))
                {
                    go.transform.FindChild("SpeedUp").gameObject.SetActive(false);
                }
            }
            Remove();
        }
    }
}
