using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.View;
using ObdaRix_Data;

namespace ObdaRix.Render
{
    /// <summary>
    /// Pooled particle effect that manages hundreds of particles with GPU-accelerated rendering.
    /// Supports circular buffer recycling, velocity inheritance, and configurable emission.
    /// IMPORTANT: One ParticleEffect instance can only manage up to one emission (in time defined
    /// by ParticleSettings) and the calculated maximum of particle for that instance. So, it is
    /// highly recommended to only use fairly small emissions, and subsequent explosions.
    /// </summary>
    public class ParticleEffect : RenderNode
    {
        /// <summary>
        /// Controls how particle effect stops. Stop waits for particles to die; StopImmediate clears
        /// all particles instantly.
        /// </summary>
        public enum StoppingBehavior
        {
            Stop,
            StopAndDestroy,
            StopAndKeep,
            StopImmediate,
            StopImmediateAndDestroy,
            StopImmediateAndKeep
        }
        string settingsFile;
        ParticleSettings settings;
        public bool DestroyOnFinish { get; set; }
        /// <summary>
        /// True when the active range is not empty, i.e. particles are alive or pending.
        /// </summary>
        public bool HasActiveParticles => firstActiveParticle != firstFreeParticle;
        public bool IsRunning => state == EffectState.Running;

        /// <summary>
        /// Remaining time in spawn duration, or infinity if spawn continuously.
        /// </summary>
        public float SpawnDurationRemaining
        {
            get
            {
                if (settings.SpawnDuration > 0.0f)
                {
                    return Math.Max(0.0f, settings.SpawnDuration - currentTime);
                }
                else
                {
                    return float.PositiveInfinity;
                }
            }
        }

        /// <summary>
        /// Remaining time until all particles end, or infinity if spawn continuously.
        /// </summary>
        public float TotalDurationRemaining
        {
            get
            {
                if (settings.SpawnDuration > 0.0f)
                {
                    return Math.Max(0.0f, settings.SpawnDuration + settings.ParticleDuration - currentTime);
                }
                else
                {
                    return float.PositiveInfinity;
                }
            }
        }

        // Internal read-only access to effect state
        internal ParticleSettings Settings => settings;
        internal EffectState State => state;
        internal float CurrentTime => currentTime;
        internal enum EffectState
        {
            Initializing,
            Running,
            Stopping,
            Stopped
        }
        EffectState state;
        Effect particleEffect;
        EffectParameter effectViewParameter;
        EffectParameter effectProjectionParameter;
        EffectParameter effectViewportHeightParameter;
        EffectParameter effectTimeParameter;
        EffectParameter effectBaseDistanceParameter;
        VertexParticle[] particles;
        DynamicVertexBuffer vertexBuffer;
        VertexDeclaration vertexDeclaration;

        // Index of the first particle that is still active.
        int firstActiveParticle;

        // Index of the first particle that has been added most recently.
        int firstNewParticle;

        // Index of the first particle in the free region.
        int firstFreeParticle;

        // Index of the first particle that is retired (for recycling).
        int firstRetiredParticle;

        // Current time parameter.
        float currentTime;

        // Count how many times Draw has been called. This is used to know
        // when it is safe to retire a particle.
        int drawCounter;
        public ParticleEffect()
        {
        }
        public override void OnReset()
        {
            DestroyOnFinish = false;
            settingsFile = null;
            settings = null;
            
            // Reset state
            state = EffectState.Initializing;
            firstActiveParticle = 0;
            firstNewParticle = 0;
            firstFreeParticle = 0;
            firstRetiredParticle = 0;
            currentTime = 0;
            drawCounter = 0;
        }
        /// <summary>
        /// This method will initialize the particle effect to a predefined settings file.
        /// (See sample settings file in the particles folder) and will load all the necessary
        /// resources required
        /// </summary>
        /// <param name="settingsFile">The XML settings file containing all required information</param>
        public virtual void Initialize(string settingsFile)
        {
            this.settingsFile = settingsFile;
            settings = GameCore.Game.Content.Load<ParticleSettings>(settingsFile);

            // Calculate the upper limit for the number of particles that will be visible at once.
            float effectDuration = settings.SpawnDuration > 0.0f
                ? Math.Min(settings.SpawnDuration + 0.1f, settings.ParticleDuration + 0.1f)
                : settings.ParticleDuration + 0.1f;
            // With 20 particles per second and a 2 second particle life and no spawn limit,
            // effectDuration is 2.1 and the pool holds ceil(42) = 42 slots.
            int maxParticles = (int)Math.Ceiling(settings.ParticlesPerSecond * effectDuration);

            // Create the particle array if it doesn't exist yet.
            if ((particles == null) || (particles.Length != maxParticles))
            {
                GraphicsDevice device = GameCore.Game.GraphicsDevice;
                particles = new VertexParticle[maxParticles];
                int bufferSize = VertexParticle.SizeInBytes * particles.Length;
                // Points usage is required because particles are drawn as a point list, one vertex
                // per particle.
                if (vertexBuffer != null)
                {
                    vertexBuffer.Dispose();
                }
                vertexBuffer = new DynamicVertexBuffer(device, bufferSize, BufferUsage.WriteOnly | BufferUsage.Points);
                if (vertexDeclaration == null)
                {
                    vertexDeclaration = new VertexDeclaration(device, VertexParticle.VertexElements);
                }
            }
            // Effect parameters must be bound before the state becomes Running, since Update and
            // Draw read them from then on.
            LoadParticleEffect();
            state = EffectState.Running;
        }

        /// <summary>
        /// Restart the particle effect. Creates a new bang.
        /// </summary>
        public void Restart(bool keepExistingParticles)
        {
            Stop(keepExistingParticles ? StoppingBehavior.StopAndKeep : StoppingBehavior.StopImmediateAndKeep);
            // Available again after the manual destruction
            state = EffectState.Running;
        }
        /// <summary>
        /// Stops the effect. Explosion could still regenerate.
        /// </summary>
        /// <param name="behavior">Controls how effect responds to stop (immediate vs gradual)</param>
        public void Stop(StoppingBehavior behavior)
        {
            switch (behavior)
            {
                case StoppingBehavior.Stop:
                case StoppingBehavior.StopAndDestroy:
                case StoppingBehavior.StopAndKeep:
                    state = EffectState.Stopping;
                    if (behavior == StoppingBehavior.StopAndDestroy)
                    {
                        DestroyOnFinish = true;
                    }
                    break;
                case StoppingBehavior.StopImmediate:
                case StoppingBehavior.StopImmediateAndDestroy:
                case StoppingBehavior.StopImmediateAndKeep:
                    // Clearing every index to zero empties all four queues at once, so no particle
                    // is retired or drawn afterwards.
                    firstActiveParticle = 0;
                    firstNewParticle = 0;
                    firstFreeParticle = 0;
                    firstRetiredParticle = 0;
                    currentTime = 0;
                    drawCounter = 0;
                    state = EffectState.Stopped;
                    // A pending StopAndDestroy request is honoured here as well, so an earlier
                    // gradual destroy still takes effect after an immediate stop.
                    ReadyToDestroy = behavior == StoppingBehavior.StopImmediateAndDestroy || DestroyOnFinish;
                    break;
            }
        }
        void LoadParticleEffect()
        {
            if (particleEffect == null)
            {
                // The loaded effect is cloned so that each instance can hold its own parameter
                // values without changing other effects that share the content asset.
                particleEffect = GameCore.Game.Content.Load<Effect>("effects/particleeffect").Clone(GameCore.Game.GraphicsDevice);
            }
            var parameters = particleEffect.Parameters;
            effectViewParameter = parameters["View"];
            effectProjectionParameter = parameters["Projection"];
            effectViewportHeightParameter = parameters["ViewportHeight"];
            effectTimeParameter = parameters["CurrentTime"];
            effectBaseDistanceParameter = parameters["BaseDistance"];
            // Set the values of parameters defined in the XML file.
            parameters["Duration"].SetValue(settings.ParticleDuration);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocityModifier"].SetValue(settings.EndVelocityModifier);
            parameters["MinColor"].SetValue(settings.DiffuseColor.min.ToVector4());
            parameters["MaxColor"].SetValue(settings.DiffuseColor.max.ToVector4());
            parameters["EndMinColor"].SetValue(settings.EndDiffuseColor.min.ToVector4());
            parameters["EndMaxColor"].SetValue(settings.EndDiffuseColor.max.ToVector4());
            parameters["UseFadeCurve"].SetValue(settings.UseFadeCurve);
            parameters["RandomStartRotation"].SetValue(settings.RandomStartRotation);
            parameters["RotateSpeed"].SetValue(settings.RotateSpeed.ToVector2());
            parameters["StartSize"].SetValue(settings.StartSize.ToVector2());
            parameters["EndSize"].SetValue(settings.EndSize.ToVector2());
            parameters["BaseDistance"].SetValue(settings.BaseDistance);
            // Load the particle texture, and set it.
            parameters["Texture"].SetValue(GameCore.Game.Content.Load<Texture2D>(settings.TextureName));
            // The cheaper non-rotating technique is chosen only when there is neither a rotation
            // speed nor a random start rotation.
            string technique = settings.RotateSpeed.IsZero() && !settings.RandomStartRotation
                ? "NonRotatingParticles"
                : "RotatingParticles";
            particleEffect.CurrentTechnique = particleEffect.Techniques[technique];
        }
        public void SetColor(Color min, Color max)
        {
            // These overrides last only until the next Initialize, which writes the colours from
            // the settings again.
            particleEffect.Parameters["MinColor"].SetValue(min.ToVector4());
            particleEffect.Parameters["MaxColor"].SetValue(max.ToVector4());
        }
        public void SetEndColor(Color min, Color max)
        {
            particleEffect.Parameters["EndMinColor"].SetValue(min.ToVector4());
            particleEffect.Parameters["EndMaxColor"].SetValue(max.ToVector4());
        }
        /// <summary>
        /// Update callback function, which moves the particle effect.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if ((state == EffectState.Stopped) || (state == EffectState.Initializing))
            {
                return;
            }

            // Advance the current time.
            currentTime += GameCore.GameTime.GetElapsedSeconds();

            // auto stop if spawn duration is set
            if (settings.SpawnDuration > 0.0f && currentTime >= settings.SpawnDuration)
            {
                state = EffectState.Stopping;
            }

            // Retiring must run before freeing, so particles retired this frame are stamped with
            // the current draw count and wait their three frames.
            RetireActiveParticles();
            FreeRetiredParticles();

            // If we let our timer go on increasing for ever, it would eventually
            // run out of floating point precision, at which point the particles
            // would render incorrectly. An easy way to prevent this is to notice
            // that the time value doesn't matter when no particles are being drawn,
            // so we can reset it back to zero any time the active queue is empty.
            if (firstActiveParticle == firstFreeParticle)
            {
                currentTime = 0;
                // A gradual stop ends only once every particle has left the active range, which is
                // what lets a Stopping effect finish its tail.
                if (state == EffectState.Stopping)
                {
                    state = EffectState.Stopped;
                    if (DestroyOnFinish)
                    {
                        ReadyToDestroy = true;
                    }
                }
            }
            // With no retired particles waiting, the draw count is reset so it stays small; no
            // stored stamp is still compared against it.
            if (firstRetiredParticle == firstActiveParticle)
            {
                drawCounter = 0;
            }
        }
        /// <summary>
        /// Helper for checking when active particles have reached the end of their life.
        /// </summary>
        void RetireActiveParticles()
        {
            float particleDuration = settings.ParticleDuration;
            while (firstActiveParticle != firstNewParticle)
            {
                // Is this particle old enough to retire?
                float particleAge = currentTime - particles[firstActiveParticle].Time;
                if (particleAge < particleDuration)
                {
                    break;
                }
                // Remember the time at which we retired this particle.
                particles[firstActiveParticle].Time = drawCounter;

                // Move the particle from the active to the retired queue.
                firstActiveParticle++;
                if (firstActiveParticle >= particles.Length)
                {
                    firstActiveParticle = 0;
                }
            }
        }
        /// <summary>
        /// Helper for checking when retired particles have been kept around long enough that we can be sure
        /// the GPU is no longer using them. We keep retired particles around for a few extra frames to be
        /// sure. Once they are old enough, they are returned to the free list.
        /// </summary>
        void FreeRetiredParticles()
        {
            while (firstRetiredParticle != firstActiveParticle)
            {
                // Has this particle been unused long enough that
                // the GPU is sure to be finished with it?
                int age = drawCounter - (int)particles[firstRetiredParticle].Time;
                // The GPU is never supposed to get more than 2 frames behind the CPU.
                // We add 1 to that, just to be safe in case of buggy drivers that
                // might bend the rules and let the GPU get further behind.
                if (age < 3)
                {
                    break;
                }
                // Move the particle from the retired to the free queue.
                firstRetiredParticle++;
                if (firstRetiredParticle >= particles.Length)
                {
                    firstRetiredParticle = 0;
                }

            }
        }
        /// <summary>
        /// Draw callback function, which draws the particles.
        /// </summary>
        /// <param name="camera"></param>
        public override void Draw(Camera camera)
        {
            base.Draw(camera);
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            
            // Restore the vertex buffer contents if the graphics device was lost.
            if (vertexBuffer.IsContentLost)
            {
                // The whole array is uploaded, since the contents of every slot, active or not,
                // were lost.
                vertexBuffer.SetData(particles);
            }

            // If there are any particles waiting in the newly added queue,
            // we'd better upload them to the GPU ready for drawing.
            if (firstNewParticle != firstFreeParticle)
            {
                AddNewParticlesToVertexBuffer();
            }

            // If there are any active particles, draw them now!
            if (firstActiveParticle != firstFreeParticle)
            {
                effectViewParameter.SetValue(camera.View);
                effectProjectionParameter.SetValue(camera.Projection);
                effectViewportHeightParameter.SetValue(device.Viewport.Height);
                effectTimeParameter.SetValue(currentTime);
                // Rough estimation of sizes is 5%. Really needs an artist to tune the base distance.
                // The user can still adjust sizes to make it bigger or smaller overall.
                if (settings.BaseDistance == 1.0f)
                {
                    float distance = (camera.Position - FullTransform.Translation).Length() * 0.05f;
                    effectBaseDistanceParameter.SetValue(distance);
                }

                device.RenderState.SourceBlend = settings.SourceBlend;
                device.RenderState.DestinationBlend = settings.DestinationBlend;
                device.Vertices[0].SetSource(vertexBuffer, 0, VertexParticle.SizeInBytes);
                device.VertexDeclaration = vertexDeclaration;

                // Set the particle vertex and pixel shaders.
                particleEffect.Begin();

                for (int i = 0; i < particleEffect.CurrentTechnique.Passes.Count; i++)
                {
                    var pass = particleEffect.CurrentTechnique.Passes[i];
                    pass.Begin();
                    // Equal indices cannot reach this point, because drawing only happens when the
                    // active range is not empty.
                    if (firstActiveParticle < firstFreeParticle)
                    {
                        // If the active particles are all in one consecutive range,
                        // we can draw them all in a single call.
                        device.DrawPrimitives(PrimitiveType.PointList, firstActiveParticle, (firstFreeParticle - firstActiveParticle));
                    }
                    else
                    {
                        // If the active particle range wraps past the end of the queue
                        // back to the start, we must split them over two draw calls.
                        device.DrawPrimitives(PrimitiveType.PointList, firstActiveParticle, (particles.Length - firstActiveParticle));
                        if (firstFreeParticle > 0)
                        {
                            device.DrawPrimitives(PrimitiveType.PointList, 0, firstFreeParticle);
                        }
                    }
                    pass.End();
                }
                particleEffect.End();
            }
            // Count how many times Draw has been called. This is used to know
            // when it is safe to retire a particle.
            drawCounter++;
        }
        /// <summary>
        /// Helper for uploading new particles from our managed array to the GPU vertex buffer.
        /// </summary>
        void AddNewParticlesToVertexBuffer()
        {
            int stride = VertexParticle.SizeInBytes;

            if (firstNewParticle < firstFreeParticle)
            {
                // If the new particles are all in one consecutive range,
                // we can upload them all in a single call.
                vertexBuffer.SetData(firstNewParticle * stride, particles, firstNewParticle,
                    firstFreeParticle - firstNewParticle, stride, SetDataOptions.NoOverwrite);
            }
            else
            {
                // If the new particle range wraps past the end of the queue
                // back to the start, we must split them over two upload calls.
                vertexBuffer.SetData(firstNewParticle * stride, particles, firstNewParticle,
                    particles.Length - firstNewParticle, stride, SetDataOptions.NoOverwrite);
                if (firstFreeParticle > 0)
                {
                    vertexBuffer.SetData(0, particles, 0,
                        firstFreeParticle, stride, SetDataOptions.NoOverwrite);
                }
            }

            // Move the particles we just uploaded from the new to the active queue.
            firstNewParticle = firstFreeParticle;
        }
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            // Figure out where in the circular queue to allocate the next particle.
            int nextFreeParticle = firstFreeParticle + 1;
            if (nextFreeParticle >= particles.Length)
                nextFreeParticle = 0;

            // One slot always stays unused so that a full queue never looks the same as an empty
            // one; when the queue is full the particle is silently dropped.
            if (nextFreeParticle == firstRetiredParticle)
                return;

            // Build a frame from the emit velocity and the node's right axis, then
            // scale the emitter velocity and add the randomized settings velocity
            // and position offset in that frame.

            Vector3 normalizedVelocity = velocity.GetNormalizedSafe(Vector3.Up);
            Vector3 right = FullTransform.Right;
            // Only the three axes are set and the translation row stays zero, so the transform
            // only rotates and scales the random offsets.
            Matrix emitFrame = new Matrix();
            emitFrame.Up = normalizedVelocity;
            emitFrame.Right = right;
            emitFrame.Forward = Vector3.Cross(normalizedVelocity, right);
            velocity *= settings.EmitterVelocitySensitivity;
            Vector3 particleVelocity = settings.Velocity.Next();
            velocity += Vector3.Transform(particleVelocity, emitFrame);
            Vector3 particlePosition = settings.Position.Next();
            position += Vector3.Transform(particlePosition, emitFrame);

            // Four random bytes for the particle's Random value, which the shader uses to vary it.
            var random = GameCore.Random;
            Color randomColor = new Color(
                (byte)random.Next(255),  // Red
                (byte)random.Next(255),  // Green
                (byte)random.Next(255),  // Blue
                (byte)random.Next(255)   // Alpha
            );

            // Fill in the particle vertex structure.
            particles[firstFreeParticle].Position = position;
            particles[firstFreeParticle].Velocity = velocity;
            particles[firstFreeParticle].Random = randomColor;
            // The spawn time is stored so the shader can work out the age from CurrentTime; that
            // age is also why currentTime resets only when no particles remain.
            particles[firstFreeParticle].Time = currentTime;

            firstFreeParticle = nextFreeParticle;
        }
    }
}
