/*
 * Enemy is a pooled world object that rises from the ground or drops from the sky into place, then
 * moves horizontally toward the world's vertical axis at its spawn height, fires weapons at player
 * one, and damages the player base while touching it. Spawn takes an instance from the pool,
 * Initialize sets movement, health, collider, audio and weapons, and InitializeRenderNodes then
 * builds the cube and shadow. That order matters because the render setup reads size and colors
 * from Initialize and caches the shader parameters UpdateAppearance writes each frame. Update
 * drives a state machine, EnteringWorld to Normal to Dying to ReadyToDestroy, and OnReset restores
 * every field so a pooled instance can be reused.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Render;
using ObdaRix.World;

namespace Avatarmageddon
{
   public enum EnemyType
   {
      A_Green,
      B_Yellow,
      C_Blue,
      D_Aqua,
      E_Red,
      MinorBoss,
      MajorBoss,
   }

   public enum EnemySpawnType
   {
      Sky,
      Ground,
   }

   public class Enemy : WorldObject
   {
      const float MAX_SPEED = 10;
      /// <summary>
      /// Seconds the entering animation lasts: SetEnteringPosition divides the entry distance by
      /// this, so a sky spawn 50 units up descends at 25 units per second.
      /// </summary>
      const float ENTERING_TIME = 2;
      /// <summary>
      /// Base damage per second while touching the base; at 60 fps that is 10 * 0.0167 per frame.
      /// </summary>
      const float DAMAGE_RATE = 10;
      /// <summary>
      /// Seconds after a projectile hit during which the enemy flashes bright and UpdateShooting
      /// does not restart its weapons.
      /// </summary>
      const float HIT_REACTION_TIME = .1f;
      /// <summary>
      /// Length of the weapons array; Spawn passes at most three fire modes.
      /// </summary>
      const int MAX_WEAPONS = 3;

      const string SPAWN_GROUND_CUE = "Enemy_Spawn_Ground";
      const string SPAWN_SKY_CUE = "Enemy_Spawn_Sky";
      const string SPAWN_FINISH_CUE = "Enemy_Spawn_Finish";
      const string DIE_CUE = "Enemy_Die";

      public EnemyType EnemyType { get { return enemyType; } }

      #region Fields

      private EnemyType enemyType = EnemyType.A_Green;
      private EnemySpawnType spawnType = EnemySpawnType.Ground;
      /// <summary>
      /// Set by Spawn after Initialize, not by Initialize itself.
      /// </summary>
      private PowerupType powerupDropType = PowerupType.None;
      private State state = State.EnteringWorld;

      private float speed = 0;
      /// <summary>
      /// While entering, this holds the entry velocity; velocityAfterEntering keeps the inward
      /// velocity restored when entering ends.
      /// </summary>
      private Vector3 velocity = Vector3.Zero;
      private Vector3 enteringDestination = Vector3.Zero;
      private Vector3 velocityAfterEntering = Vector3.Zero;
      private Vector3 size = Vector3.Zero;
      private int maxHealth = 100;
      /// <summary>
      /// Lowered by OnCollision and clamped at 0; UpdateNormal starts dying once it reaches 0.
      /// </summary>
      private int currentHealth = 100;

      private Microsoft.Xna.Framework.Audio.AudioEmitter audioEmitter = null;

      private ShapeBox centerCube = null;
      private ShapeRectangle shadow = null;
      private ParticleEmitter spawnEmitter = null;
      private Weapon[] weapons = new Weapon[MAX_WEAPONS];

      private Vector3 baseAmbient = Vector3.One;
      private Vector3 baseDiffuse = Vector3.One;
      private EffectParameter effectAmbientParameter = null; //cached off for efficiency
      private EffectParameter effectDiffuseParameter = null; //cached off for efficiency

      private float timeAlive = 0;
      private float hitReactionTimeRemaining = 0;
      /// <summary>
      /// Set on first contact with a BaseStructure; it stops movement, makes UpdateDamagingBase
      /// apply damage each frame, and requires PlayerBase.EndDamage when the contact ends through
      /// death or level end.
      /// </summary>
      private bool tryDamagingBase = false;

      #endregion //Fields

      #region Accessors

      /// <summary>
      /// Only the entering and normal states count as alive; Dying and ReadyToDestroy do not.
      /// </summary>
      public bool IsAlive { get { return state == State.EnteringWorld || state == State.Normal; } }
      public int CurrentHealth { get { return currentHealth; } }
      public float TimeAlive { get { return timeAlive; } }

      #endregion //Accessors

      /// <summary>
      /// Edge length of the enemy's cube; UpdateBounds also uses it as the collider sphere radius,
      /// and the shadow is 1.5 times it.
      /// </summary>
      public static float GetSize(EnemyType enemyType)
      {
         switch(enemyType)
         {
            case EnemyType.A_Green: return 1.5f;
            case EnemyType.B_Yellow: return 1.5f;
            case EnemyType.C_Blue: return 1.5f;
            case EnemyType.D_Aqua: return 2f;
            case EnemyType.E_Red: return 2f;
            case EnemyType.MinorBoss: return 3.5f;
            case EnemyType.MajorBoss: return  5f;
         }

         return 1;
      }

      /// <summary>
      /// Per-type health table with a fallback of 10; Spawn does not call it and passes health
      /// values from its own switch.
      /// </summary>
      public static float GetHealth(EnemyType enemyType)
      {
         switch(enemyType)
         {
            case EnemyType.A_Green: return 20f;
            case EnemyType.B_Yellow: return 40f;
            case EnemyType.C_Blue: return 60;
            case EnemyType.D_Aqua: return 80f;
            case EnemyType.E_Red: return 100f;
            case EnemyType.MinorBoss: return 200f;
            case EnemyType.MajorBoss: return 300f;
         }

         return 10f;
      }

      /// <summary>
      /// Each type gets its own health, fire modes, color and drop; speed is capped later by
      /// Initialize at MAX_SPEED.
      /// </summary>
      public static Enemy Spawn(Vector3 startPos, float speed, EnemyType enemyType, EnemySpawnType spawnType)
      {
         Enemy ret = GameCore.PoolManager.Get<Enemy>();

         Vector3 baseDiffuse = Vector3.Zero;
         float size = GetSize(enemyType);

         switch (enemyType)
         {
            case EnemyType.A_Green:
               baseDiffuse = MyGameCore.GameManager.ColorGreen.ToVector3();
               ret.Initialize(startPos,speed, enemyType, spawnType, 100, size, new FireMode[] { FireMode.Single }, baseDiffuse, baseDiffuse);
               ret.powerupDropType = PowerupType.Health;
               break;
            case EnemyType.B_Yellow:
               baseDiffuse = MyGameCore.GameManager.ColorYellow.ToVector3();
               ret.Initialize(startPos, speed, enemyType, spawnType, 200, size, new FireMode[] { FireMode.Rapid }, baseDiffuse, baseDiffuse);
               ret.powerupDropType = PowerupType.Repair;
               break;
            case EnemyType.C_Blue:
               baseDiffuse = MyGameCore.GameManager.ColorBlue.ToVector3();
               // A coin flip picks Rapid or Cluster, and the drop follows it: Rapid drops the
               // machine gun, Cluster the shotgun.
               FireMode fireMode = (GameCore.Random.NextDouble() < .5) ? FireMode.Rapid : FireMode.Cluster;
               ret.Initialize(startPos, speed, enemyType, spawnType, 300, size, new FireMode[] { fireMode }, baseDiffuse, baseDiffuse);
               ret.powerupDropType = (fireMode == FireMode.Rapid) ? PowerupType.WeaponMachineGun : PowerupType.WeaponShotgun;
               break;
            case EnemyType.D_Aqua:
               baseDiffuse = MyGameCore.GameManager.ColorAqua.ToVector3();
               ret.Initialize(startPos, speed, enemyType, spawnType, 400, size, new FireMode[] { FireMode.Single, FireMode.Single }, baseDiffuse, baseDiffuse);
               ret.powerupDropType = PowerupType.DamageIncrease;
               break;
            case EnemyType.E_Red:
               baseDiffuse = MyGameCore.GameManager.ColorRed.ToVector3();
               ret.Initialize(startPos, speed, enemyType, spawnType, 500, size, new FireMode[] { FireMode.Single, FireMode.Rapid }, baseDiffuse, baseDiffuse);
               ret.powerupDropType = PowerupType.Invulnerability;
               break;
            case EnemyType.MinorBoss:
               baseDiffuse = MyGameCore.GameManager.ColorPurple.ToVector3();
               // Bosses pass the full color as ambient but only 60 percent of it as diffuse, and
               // drop nothing.
               ret.Initialize(startPos, speed, enemyType, spawnType, 1000, size, new FireMode[] { FireMode.Rapid, FireMode.Rapid }, baseDiffuse, baseDiffuse * .6f);
               ret.powerupDropType = PowerupType.None;
               break;
            case EnemyType.MajorBoss:
               baseDiffuse = MyGameCore.GameManager.ColorWhite.ToVector3();
               ret.Initialize(startPos, speed, enemyType, spawnType, 2000, size, new FireMode[] { FireMode.Single, FireMode.Rapid, FireMode.Cluster }, baseDiffuse, baseDiffuse * .6f);
               ret.powerupDropType = PowerupType.None;
               break;
         }

         // Must follow Initialize, since the render setup reads size, baseAmbient and baseDiffuse
         // set there.
         ret.InitializeRenderNodes();

         return ret;
      }

      public override void OnDestroy()
      {
      }

      /// <summary>
      /// Returns the audio emitter to the sound pool if one is still held; StartDying clears it
      /// after the death cue, so this only returns one for an enemy reset without dying. All other
      /// fields go back to their declared defaults.
      /// </summary>
      public override void OnReset()
      {
         if(audioEmitter != null)
         {
            GameCore.SoundManager.ReturnAudioEmitterToPool(audioEmitter);
            audioEmitter = null;
         }

         enemyType = EnemyType.A_Green;
         spawnType = EnemySpawnType.Ground;
         powerupDropType = PowerupType.None;
         state = State.EnteringWorld;

         speed = 0; 
         velocity = Vector3.Zero; 
         enteringDestination = Vector3.Zero; 
         velocityAfterEntering = Vector3.Zero; 
         size = Vector3.Zero; 
         maxHealth = 100; 
         currentHealth = 100;

         centerCube = null;
         shadow = null;
         spawnEmitter = null;

         for(int i = 0; i < MAX_WEAPONS; i++)
         {
            weapons[i] = null;
         }

         baseAmbient = Vector3.One;
         baseDiffuse = Vector3.One;
         effectAmbientParameter = null;
         effectDiffuseParameter = null;

         timeAlive = 0;
         hitReactionTimeRemaining = 0;
         tryDamagingBase = false;
      }

      public void Initialize(Vector3 startPos, float _speed, EnemyType type, EnemySpawnType _spawnType, int _health, float _size,  FireMode[] fireModes, Vector3 ambient, Vector3 diffuse)
      {
         // Example: a requested speed of 15 becomes 10.
         speed = Math.Min(MAX_SPEED, _speed);

         // The target is the vertical axis at the spawn height, so travel is horizontal; from
         // (30,5,40) the direction is (-0.6,0,-0.8) and at speed 10 the velocity is (-6,0,-8).
         Vector3 destination = new Vector3(0, startPos.Y, 0);
         Vector3 directionToDest = (destination - startPos).GetNormalized();

         velocity = directionToDest * speed;

         WorldTranslation = startPos;
         // Turns the enemy to face its direction of travel.
         WorldRotation = Quaternion.CreateFromRotationMatrix(Matrix.CreateWorld(Vector3.Zero, directionToDest, Vector3.Up));
         
         IsCollidable = true;
         // The collider's bounds are set each time UpdateBounds runs.
         Collider = GameCore.PoolManager.Get<ColliderSphere>();
         audioEmitter = GameCore.SoundManager.GetAudioEmitterFromPool();

         maxHealth = _health;
         currentHealth = maxHealth;
         enemyType = type;
         spawnType = _spawnType;
         size = new Vector3(_size, _size, _size);
         baseAmbient = ambient;
         baseDiffuse = diffuse;

         // Needs velocity and size already set: it saves velocity as velocityAfterEntering and
         // uses size.Y for ground spawns.
         SetEnteringPosition();

         // Fire modes past MAX_WEAPONS are ignored.
         for(int i = 0; i < MAX_WEAPONS && i < fireModes.Length; i++)
         {
            weapons[i] = GameCore.PoolManager.Get<Weapon>();
            weapons[i].Initialize(this, Vector3.Zero, fireModes[i]);
            // Random delays keep an enemy's weapons from all firing at the same moment.
            weapons[i].SetRandomTimeBeforeCanFire();
            // Weapons ask this enemy where to aim, so every shot tracks player one.
            weapons[i].GetAimDirection = GetAimDirection;
            GameCore.WorldManager.AddWorldObject(weapons[i]);
         }

         // Runs after SetEnteringPosition, so the particle emitter gets the entry velocity.
         StartSpawnEffect();
      }

      private void StartSpawnEffect()
      {
         string effectID = "";
         if(spawnType == EnemySpawnType.Ground)
         {
            GameCore.SoundManager.PlayCue3D(SPAWN_GROUND_CUE, audioEmitter);
            effectID = MyGameCore.GameManager.Environment.Params.GroundSpawnEffect;
         }
         else
         {
            GameCore.SoundManager.PlayCue3D(SPAWN_SKY_CUE, audioEmitter);
            effectID = MyGameCore.GameManager.Environment.Params.SkySpawnEffect;
         }

         // With no effect ID from the environment no emitter is made and spawnEmitter stays null,
         // which FinishedSpawning checks.
         if(effectID != "")
         {
            spawnEmitter = GameCore.PoolManager.Get<ParticleEmitter>();
            spawnEmitter.Initialize(effectID, true, this, velocity);
            GameCore.WorldManager.AddWorldObject(spawnEmitter);
         }
      }

      private void FinishedSpawning()
      {
         GameCore.SoundManager.PlayCue3D(SPAWN_FINISH_CUE, audioEmitter);
         if(spawnEmitter != null)
         {
            // The spawn particles stop and are destroyed once the enemy reaches its place.
            spawnEmitter.Stop(ParticleEffect.StoppingBehavior.StopAndDestroy);
            spawnEmitter = null;
         }
      }

      private void InitializeRenderNodes()
      {
         SetRenderNode(GameCore.PoolManager.Get<RenderNode>());

         //Initialize Center Cube
         centerCube = GameCore.PoolManager.Get<ShapeBox>();
         
         centerCube.SetEffect("effects/EnvironmentMap", "EnvironmentMap");
         // Hook that supplies World, View and Projection to the shader whenever the cube is drawn.
         centerCube.SetEffectParams += SetEffectParams;

         centerCube.RelativeToParent = true;
         centerCube.Initialize("images/Objects/TilesMedium", size);
         
         // The ambient and diffuse parameters are cached because UpdateAppearance writes them
         // every frame.
         Effect effect = centerCube.Effect;
         effectAmbientParameter = effect.Parameters["AmbientColor"];
         effectDiffuseParameter = effect.Parameters["DiffuseColor"];

         effectAmbientParameter.SetValue(baseAmbient);
         effectDiffuseParameter.SetValue(baseDiffuse);

         effect.Parameters["LightDirection"].SetValue(MyGameCore.GameManager.Environment.Params.LightDirection);
         effect.Parameters["Texture"].SetValue(centerCube.Texture);
         effect.Parameters["EnvironmentMap"].SetValue(MyGameCore.GameManager.Environment.EnvironmentMap);
         effect.Parameters["ReflectMin"].SetValue(0);
         effect.Parameters["ReflectMax"].SetValue(.8f);
         effect.Parameters["ReflectMultiplier"].SetValue(2f);

         RenderNode.AddChild(centerCube);

         //Initialize Shadow
         shadow = GameCore.PoolManager.Get<ShapeRectangle>();
         // Rotating the rectangle a quarter turn about X lays it flat on the ground; at size 2 it
         // covers 3 by 3.
         shadow.LocalTransform = Matrix.CreateRotationX(MathHelper.PiOver2 * -1);
         shadow.UseAlphaBlending = true;
         shadow.AlphaType = AlphaType.Blend;
         shadow.Initialize("images/objects/shadowSquare", size.X * 1.5f, size.Z * 1.5f);

         RenderNode.AddChild(shadow);
      }

      private void SetEffectParams(Effect effect, Shape3D shape, ObdaRix.View.Camera camera)
      {
         effect.Parameters["World"].SetValue(shape.FullTransform);
         effect.Parameters["View"].SetValue(camera.View);
         effect.Parameters["Projection"].SetValue(camera.Projection);
      }

      /// <summary>
      /// Move enemy away from destination to prepare for entering animation
      /// </summary>
      private void SetEnteringPosition()
      {
         // The position from Initialize becomes the end of the entry path; the enemy is moved away
         // from it and animates back.
         enteringDestination = WorldTranslation;

         Vector3 startPosition = WorldTranslation;
         switch(spawnType)
         {
            // Sky spawns start 50 units above; ground spawns start one cube height below ground,
            // so with size 2 and destination Y 5 the start Y is -2 and the entry velocity Y is 7 /
            // 2 = 3.5.
            case EnemySpawnType.Sky: startPosition.Y += 50; break;
            case EnemySpawnType.Ground: startPosition.Y = size.Y * -1; break;
         }

         velocityAfterEntering = velocity;
         velocity = (enteringDestination - startPosition) / ENTERING_TIME;

         WorldTranslation = startPosition;
      }

      #region Updating

      /// <summary>
      /// The Dying state lasts one frame: the next Update marks the object ReadyToDestroy, and
      /// ReadyToDestroy itself does nothing.
      /// </summary>
      public override void Update(GameTime gameTime)
      {
         base.Update(gameTime);

         UpdateAudioEmitter();

         switch(state)
         {
            case State.EnteringWorld: UpdateEnteringWorld(gameTime); break;
            case State.Normal: UpdateNormal(gameTime); break;
            case State.Dying: state = State.ReadyToDestroy; ReadyToDestroy = true; break;
         }
      }

      private void UpdateAudioEmitter()
      {
         if(audioEmitter != null)
         {
            audioEmitter.Forward = WorldTransform.Forward;
            audioEmitter.Up = WorldTransform.Up;
            audioEmitter.Position = WorldTranslation;
            audioEmitter.Velocity = velocity;
         }
      }

      public void UpdateEnteringWorld(GameTime gameTime)
      {
         Vector3 movement = velocity * gameTime.GetElapsedSeconds();
         // Squared lengths avoid a square root; if this frame's step would reach or pass the
         // destination, the enemy snaps to it, takes its inward velocity and becomes Normal, so it
         // never overshoots.
         if(movement.LengthSquared() > (enteringDestination - WorldTranslation).LengthSquared())
         {
            WorldTranslation = enteringDestination;
            velocity = velocityAfterEntering;
            state = State.Normal;
            FinishedSpawning();
         }
         else
         {
            WorldTranslation += movement;
         }

         // timeAlive does not advance while entering, only in UpdateNormal.
         UpdateAppearance(gameTime);
      }

      public void UpdateNormal(GameTime gameTime)
      {
         // While the level ends, the enemy freezes: weapons stop, base damage ends once, and no
         // movement or timers advance.
         if(MyGameCore.GameManager.GameplayScreen.LevelEnding)
         {
            foreach(Weapon w in weapons)
            {
               if(w != null) w.StopFiring();
            }
            if(tryDamagingBase)
            {
               tryDamagingBase = false;
               MyGameCore.GameManager.GameplayScreen.PlayerBase.EndDamage();
            }
            return;
         }

         timeAlive += gameTime.GetElapsedSeconds();

         // Clamped at 0 because UpdateShooting only restarts weapons when this equals exactly 0.
         hitReactionTimeRemaining = Math.Max(0, hitReactionTimeRemaining - gameTime.GetElapsedSeconds());

         // Health is lowered by OnCollision between frames, so the death check runs after this
         // frame's movement, damage and shooting.
         UpdatePosition(gameTime);
         UpdateAppearance(gameTime);
         UpdateDamagingBase(gameTime);
         UpdateShooting(gameTime);

         if(currentHealth <= 0)
         {
            StartDying();
         }
      }

      public void StartDying()
      {
         // Guards against repeat calls, so the kill is reported and the powerup dropped once.
         if(state == State.Dying) return;

         state = State.Dying;
         IsCollidable = false;

         MyGameCore.GameManager.GameplayScreen.EnemyKilled(this);

         // Ends the base damage this enemy started; UpdateNormal no longer runs once the state is
         // Dying.
         if(tryDamagingBase)
         {
            MyGameCore.GameManager.GameplayScreen.PlayerBase.EndDamage();
         }

         SpawnPowerup();

         foreach(Weapon w in weapons)
         {
            if(w != null) w.StopFiring();
         }

         GameCore.SoundManager.PlayCue3D(DIE_CUE, audioEmitter, true);
         // Clearing the field stops UpdateAudioEmitter and OnReset from touching the emitter
         // handed over with the death cue.
         audioEmitter = null;

         // Only the render node is marked here; the enemy itself is marked on the next Update.
         RenderNode.ReadyToDestroy = true;
      }

      private void SpawnPowerup()
      {
         // No drop for bosses, whose type is None, or once the boss has been defeated.
         if(powerupDropType != PowerupType.None && !MyGameCore.GameManager.GameplayScreen.BossDefeated)
         {
            Powerup powerup = GameCore.PoolManager.Get<Powerup>();
            // Target height is 0.1, directly below the enemy.
            powerup.Initialize(WorldTranslation, new Vector3(WorldTranslation.X, .1f, WorldTranslation.Z), powerupDropType);
            GameCore.WorldManager.AddWorldObject(powerup);
         }
      }

      /// <summary>
      /// An enemy touching the base stops moving, and its shadow then stays where it last was.
      /// </summary>
      public virtual void UpdatePosition(GameTime gameTime)
      {
         if (!tryDamagingBase)
         {
            WorldTranslation += velocity * gameTime.GetElapsedSeconds();

            //shadow
            Matrix newShadowWorldTransform = WorldTransform;
            Vector3 newShadowWorldTranslation = newShadowWorldTransform.Translation;
            // The shadow copies the enemy's full transform, including rotation, but is pinned at
            // height 0.02 whatever the enemy's height.
            newShadowWorldTranslation.Y = .02f;
            newShadowWorldTransform.Translation = newShadowWorldTranslation;
            shadow.WorldTransform = newShadowWorldTransform;
         }
      }

      private void UpdateAppearance(GameTime gameTime)
      {
         // Hit flash has priority over the low-health pulse, which has priority over normal
         // colors.
         if (hitReactionTimeRemaining > 0)
         {
            //flash bright
            effectAmbientParameter.SetValue(baseAmbient * 1.5f);
            effectDiffuseParameter.SetValue(baseDiffuse * 1.5f);
         }
         else if ((float)currentHealth / maxHealth < .25f)
         {
            //pulse
            float pulseAmount = Utils.GetPulseInterpolation(.6f, gameTime, .5f, 1.2f);
            effectAmbientParameter.SetValue(baseAmbient * pulseAmount);
            effectDiffuseParameter.SetValue(baseDiffuse * pulseAmount);
         }
         else
         {
            //normal
            effectAmbientParameter.SetValue(baseAmbient);
            effectDiffuseParameter.SetValue(baseDiffuse);
         }
      }

      private void UpdateShooting(GameTime gameTime)
      {
         foreach (Weapon w in weapons)
         {
            // Weapons restart whenever they are not firing, except during hit reaction.
            if (w != null && !w.IsFiring && hitReactionTimeRemaining == 0)
            {
               w.StartFiring();
            }
         }
      }

      private Vector3 GetAimDirection()
      {
         return (MyGameCore.GameManager.GameplayScreen.Player1.BodyCenter - WorldTranslation).GetNormalized();
      }

      /// <summary>
      /// The collider sphere is centered on the enemy with radius size.X, so a size-2 cube gets
      /// radius 2.
      /// </summary>
      public override void UpdateBounds()
      {
         base.UpdateBounds();

         (Collider as ColliderSphere).SetBounds(new BoundingSphere(WorldTranslation, size.X));
      }

      public override void OnCollision(CollisionInfo info)
      {
         if(info.collidingObject is Projectile)
         {
            Projectile proj = info.collidingObject as Projectile;
            // Only local player projectiles hurt, and only in Normal, so enemies cannot be damaged
            // while entering; damage is truncated to int, e.g. 15 × 1.5 = 22.5 becomes 22.
            if(proj.WeaponOwner is LocalPlayer && state == State.Normal)
            {
               currentHealth = Math.Max(0, currentHealth - (int)(proj.Damage * proj.Weapon.CurrentDamageMultiplier));
               hitReactionTimeRemaining = HIT_REACTION_TIME;
            }
         }
         else if(info.collidingObject is BaseStructure)
         {
            // Only the first contact stops the enemy and starts damage; later contacts change
            // nothing.
            if(!tryDamagingBase)
            {
               velocity = Vector3.Zero;
               tryDamagingBase = true;
            }
         }
      }

      private void UpdateDamagingBase(GameTime gameTime)
      {
         if(tryDamagingBase)
         {
            // Scaling by elapsed seconds gives 10 damage per second at any frame rate; each
            // touching enemy adds its own share.
            MyGameCore.GameManager.GameplayScreen.PlayerBase.Damage(DAMAGE_RATE * gameTime.GetElapsedSeconds());
         }
      }

      #endregion //Updating

      private enum State
      {
         EnteringWorld,
         Normal,
         Dying,
         ReadyToDestroy,
      }
   }
}
