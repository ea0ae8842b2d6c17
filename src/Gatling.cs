/*
 * Gatling fires a bullet from Source toward Target every 0.1 seconds, reusing a fixed ring of 100
 * Gatling_Bullet objects. Each bullet starts moving along +Z, steers toward its target only in its
 * last second and emits one particle per frame until it arrives or expires.
 */
using UnityEngine;

public class Gatling_Bullet
{
    public bool active = false;
    Vector3 dir;
    Vector3 pos;
    Vector3 target_pos;
    ParticleEmitter particle;
    float ttl;
    
    public void Shoot(Vector3 source, Vector3 target, ParticleEmitter parti)
    {
        particle = parti;
        dir = new Vector3(0,0,1);
        pos = source;
        target_pos = target;
        active = true;
        ttl = 2.0f;
    }
    
    public void Update()
    {
        pos += dir*Time.deltaTime*1.5f;
        Vector3 v = target_pos - pos;
        ttl -= Time.deltaTime;
        // A bullet stops within about 0.45 units of the target (squared distance 0.2) or once its
        // 2-second lifetime runs out.
        if ((v.sqrMagnitude < 0.2f) || (ttl <= 0.0f))
        {
            active = false;
        }
        else
        {
            if (ttl < 1.0f)
                dir = Vector3.RotateTowards(dir, v, 0.14f,1);
            particle.Emit(pos, UnityEngine.Random.onUnitSphere*0.2f, UnityEngine.Random.value / 2, 0.4f , new Color(1.0f,1.0f,1.0f,1.0f));
        }
    }
}

public class Gatling : MonoBehaviour
{
    public GameObject Source;
    public GameObject Target;
    public ParticleEmitter particle;
    Gatling_Bullet[] bullets;
    int prev_bullet;
    float prev_shoot_time;
    
    void Awake()
    {
        bullets = new Gatling_Bullet[100];
        for (int i = 0; i!=100; ++i)
        {
            bullets[i] = new Gatling_Bullet();
        }
        prev_bullet = 0;
    }
    
    void Start()
    {
        prev_shoot_time = Time.time;
    }
    
    void Shoot(Vector3 source, Vector3 target)
    {
        bullets[prev_bullet].Shoot(source,target, particle);
        // The index wraps at 100, so each shot reuses the oldest slot. At 10 shots a second and a
        // 2-second lifetime, only about 20 bullets are active at once.
        prev_bullet = (prev_bullet+1) % 100;
    }
    
    void Update()
    {
        if (Time.time > (prev_shoot_time + 0.1f)) 
        {
            prev_shoot_time = Time.time;
            Shoot(Source.transform.position, Target.transform.position);
        }
    
        for (int i = 0; i!=100; ++i)
        {
            if (bullets[i].active)
            {
                bullets[i].Update();
            }
        }
    }
}
