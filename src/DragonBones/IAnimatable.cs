/*
 * Declares the one-method contract that the animation system uses to move time forward. A driver
 * holds IAnimatable instances and calls AdvanceTime on each one with the elapsed amount, so
 * anything that implements it can be stepped by the same loop.
 */
namespace DragonBones
{
    namespace Animation
    {
        /// <summary>
        /// <para> - The IAnimatable interface is an interface for the animating object. </para>
        /// <para> - It is widely used in classes in the animation system. WorldClock class, Armature class, and animation state class all implement this interface. </para>
        /// <para> - To put an instance of IAnimatable interface (such as animation state) into WorldClock class, it is also necessary to register an instance of WorldClock class into this instance of IAnimatable interface (such as an instance of WorldClock class), </para>
        /// <para> or else we need call the same method of WorldClock class after updating any instance of IAnimatable interface. </para>
        /// <para> - IAnimatable接口是针对动画对象的接口。 </para>
        /// <para> - 它被广泛用在动画系统的类中，WorldClock类。Armature类，动画状态类都实现这个接口。 </para>
        /// <para> - 要放置一个IAnimatable接口的实例（如动画状态）到WorldClock类中，还需要把一个WorldClock类的实例注册到这个IAnimatable接口的实例中（如WorldClock类的一个实例） </para>
        /// <para> ，或者我们更新任何IAnimatable接口实例后调用这个WorldClock类的同样的方法。 </para>
        /// </summary>
        public interface IAnimatable
        {
            /// <summary>
            /// The single float is the only input and carries no absolute time, so an implementer
            /// must keep any running total itself. Passing the same value to several instances
            /// keeps them in step.
            /// </summary>
            void AdvanceTime(float passedTime);
        }
    }
}
