/*
 * Support for a step-by-step guideline pager and its images. UserGuidelineAdapter builds each page
 * by instantiating the fragment type listed at that position and remembers the latest instance per
 * type for GetFragment. UserGuidelineManager serves four guideline images decoded from the app's
 * assets, holding each through a Java weak reference so the garbage collector may reclaim it, and
 * the next access decodes it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using global::Android.App;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using AndroidX.Fragment.App;
using global::Android.Views;
using Java.Lang.Ref;
using WeakReference = Java.Lang.Ref.WeakReference;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace MidaTo.Android
{
    public class UserGuidelineAdapter : FragmentPagerAdapter
    {
        /// <summary>
        /// One entry per distinct type; GetFragment indexes by the dictionary's key order, which
        /// lines up with step positions only when every step has its own type and pages were
        /// created in step order.
        /// </summary>
        private Dictionary<Type, Fragment> fragments;
        private List<Type> steps;

        public UserGuidelineAdapter(FragmentManager manager, List<Type> steps) : base(manager)
        {
            this.steps = steps;
            this.fragments = new Dictionary<Type, Fragment>();
        }

        /// <summary>
        /// Creates a new instance on every call, even for a position seen before, and replaces the
        /// stored one; each type must be a Fragment with a public parameterless constructor, or
        /// CreateInstance or the cast throws.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            var type = this.steps[position];
            var item = (Fragment)Activator.CreateInstance(type);
            if (!this.fragments.ContainsKey(type))
            {
                this.fragments.Add(type, item);
            }
            else
            {
                this.fragments[type] = item;
            }
            return item;
        }

        /// <summary>
        /// Only types already built by GetItem are counted; a position at or past that count makes
        /// ElementAt throw ArgumentOutOfRangeException.
        /// </summary>
        public Fragment GetFragment(int position)
        {
            return this.fragments[this.fragments.Keys.ElementAt(position)];
        }

        public override int Count => this.steps.Count;
    }

    public static class UserGuidelineManager
    {
        /// <summary>
        /// Weak references let the decoded images be collected once no caller holds the drawable.
        /// </summary>
        private static WeakReference userGuidelineStep1Ref;
        private static WeakReference userGuidelineStep2Ref;
        private static WeakReference userGuidelineStep3Ref;
        private static WeakReference userGuidelineStep4Ref;

        public static BitmapDrawable UserGuidelineStep1
        {
            get
            {
                // A null field means first access and a null Get() means the image was collected;
                // both decode it again, and the local variable keeps the drawable alive until it
                // is returned.
                BitmapDrawable background = null;
                if (userGuidelineStep1Ref == null)
                {
                    background = new BitmapDrawable(LoadBitmap("images/guideline_step1.png"));
                    userGuidelineStep1Ref = new WeakReference(background);
                }
                else
                {
                    var result = userGuidelineStep1Ref.Get();
                    if (result == null)
                    {
                        background = new BitmapDrawable(LoadBitmap("images/guideline_step1.png"));
                        userGuidelineStep1Ref = new WeakReference(background);
                    }
                    else
                    {
                        background = (BitmapDrawable)result;
                    }
                }
                return background;
            }
        }

        /// <summary>
        /// Same lazy weak-reference caching as the first step, for the second image.
        /// </summary>
        public static BitmapDrawable UserGuidelineStep2
        {
            get
            {
                BitmapDrawable background = null;
                if (userGuidelineStep2Ref == null)
                {
                    background = new BitmapDrawable(LoadBitmap("images/guideline_step2.png"));
                    userGuidelineStep2Ref = new WeakReference(background);
                }
                else
                {
                    var result = userGuidelineStep2Ref.Get();
                    if (result == null)
                    {
                        background = new BitmapDrawable(LoadBitmap("images/guideline_step2.png"));
                        userGuidelineStep2Ref = new WeakReference(background);
                    }
                    else
                    {
                        background = (BitmapDrawable)result;
                    }
                }
                return background;
            }
        }

        /// <summary>
        /// Same caching for the third image.
        /// </summary>
        public static BitmapDrawable UserGuidelineStep3
        {
            get
            {
                BitmapDrawable background = null;
                if (userGuidelineStep3Ref == null)
                {
                    background = new BitmapDrawable(LoadBitmap("images/guideline_step3.png"));
                    userGuidelineStep3Ref = new WeakReference(background);
                }
                else
                {
                    var result = userGuidelineStep3Ref.Get();
                    if (result == null)
                    {
                        background = new BitmapDrawable(LoadBitmap("images/guideline_step3.png"));
                        userGuidelineStep3Ref = new WeakReference(background);
                    }
                    else
                    {
                        background = (BitmapDrawable)result;
                    }
                }
                return background;
            }
        }

        /// <summary>
        /// Same caching for the fourth image.
        /// </summary>
        public static BitmapDrawable UserGuidelineStep4
        {
            get
            {
                BitmapDrawable background = null;
                if (userGuidelineStep4Ref == null)
                {
                    background = new BitmapDrawable(LoadBitmap("images/guideline_step4.png"));
                    userGuidelineStep4Ref = new WeakReference(background);
                }
                else
                {
                    var result = userGuidelineStep4Ref.Get();
                    if (result == null)
                    {
                        background = new BitmapDrawable(LoadBitmap("images/guideline_step4.png"));
                        userGuidelineStep4Ref = new WeakReference(background);
                    }
                    else
                    {
                        background = (BitmapDrawable)result;
                    }
                }
                return background;
            }
        }

        /// <summary>
        /// InScaled false stops density scaling, and InSampleSize 2 keeps every second pixel in
        /// each direction, e.g. 1080×1920 decodes to 540×960, a quarter of the memory.
        /// </summary>
        private static Bitmap LoadBitmap(string path, int quality = 2)
        {
            // The asset stream and options are disposed once DecodeStream returns.
            using (Stream stream = Application.Context.Assets.Open(path))
            using (var options = new BitmapFactory.Options())
            {
                options.InScaled = false;
                options.InSampleSize = quality;
                return BitmapFactory.DecodeStream(stream, null, options);
            }
        }
    }
}
