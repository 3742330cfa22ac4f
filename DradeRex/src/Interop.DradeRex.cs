/*
 * Declares managed views of a COM speech control so that .NET code can call it and receive its
 * callbacks. Calls go out through IAASpeechCtrl, which the runtime reaches by its interface id, by
 * vtable slot and by dispatch number. Notifications come back through _IAASpeechCtrlEvents, which
 * the control invokes by dispatch number only. Each delegate type repeats one event method's
 * parameter list, so a handler with that shape can be attached to each notification. Nothing here
 * holds state. Every id, dispatch number, parameter type and, for the dual interface, member order
 * must match the control exactly, or calls bind to the wrong member or fail at run time.
 */
namespace DradeRex {
    

    /// <summary>
    /// ComImport means the runtime never implements this interface; it asks the COM object for it
    /// by this Guid. With no InterfaceType attribute the interface is treated as dual, so vtable
    /// calls bind by declaration order: inserting or reordering members shifts every later slot
    /// even when the DispIds stay correct. No member carries PreserveSig, so a failing HRESULT from
    /// any call is raised as an exception, and each int return is the method's retval, not the
    /// HRESULT.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("543BD792-CB83-4E88-8868-FC8392ABD9D6")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface IAASpeechCtrl {
        
        /// <summary>
        /// Both strings travel as BSTRs, and a null C# string arrives as a null BSTR.
        /// nConnectionMode and nPort are plain 32-bit values passed as given.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int ConnectEngine(
                        [System.Runtime.InteropServices.In()] int nConnectionMode, 
                        [System.Runtime.InteropServices.In()] int nPort, 
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrServerAddress);
        
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int DisconnectEngine();
        
        /// <summary>
        /// Takes no arguments and reports back only a single int through this signature.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Enumerate();
        
        /// <summary>
        /// bstrCmd is marshalled as a BSTR in one direction only. Nothing in this signature returns
        /// data besides the int retval.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Load([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCmd);
        
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Unload();
        
        /// <summary>
        /// lTextId has the same name and type as the id carried by TextStart, TextEnd,
        /// WordPosition, Phoneme, AudioData, AcaPhoneme and MouthPosition, which gives a caller a
        /// value to compare those events against.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Speak(
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrText, 
                        [System.Runtime.InteropServices.In()] int lTextId);
        
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Stop();
        
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Pause();
        
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Resume();
        
        /// <summary>
        /// The mask is declared as a signed int, so a pattern with its top bit set reads negative
        /// in C#: unchecked((int)0x80000000) is -2147483648. Combine flags with | before the call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int EventMask(
                        [System.Runtime.InteropServices.In()] int ulEvtMask);
        
        /// <summary>
        /// UnmanagedType.Struct on an object parameter marshals it as a VARIANT, so a boxed value
        /// or array is converted to the matching VARIANT type on the way in.
        /// </summary>
        [System.Runtime.InteropServices.DispId(11)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetVarAudioData(
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vData);
        
        /// <summary>
        /// pData is one int passed by reference in both directions, so the control receives a
        /// pointer to a single 4-byte value and anything it writes there is visible after the call.
        /// lDataSize is passed separately by value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetAudioData(
                        [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref int pData, 
                        [System.Runtime.InteropServices.In()] int lDataSize);
        
        /// <summary>
        /// IDispatch callers reach this member by number 24, and vtable callers reach it by its
        /// place after GetAudioData. Even with a void return, the HRESULT is still checked and a
        /// failure still throws.
        /// </summary>
        [System.Runtime.InteropServices.DispId(24)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ServerShutdown(int nState);
    }
    
    /// <summary>
    /// InterfaceIsIDispatch means the control delivers each notification through IDispatch::Invoke
    /// with the DispId below. Only the numbers and parameter types must match; member order here
    /// has no effect on binding.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("68C6D73C-A7EB-4899-BFA7-960793CF0EF6")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _IAASpeechCtrlEvents {
        
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AudioOpen();
        
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AudioClose();
        
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TextStart([System.Runtime.InteropServices.In()] int lTextId);
        
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TextEnd([System.Runtime.InteropServices.In()] int lTextId);
        
        /// <summary>
        /// All three values are 32-bit ints. lByteCount also appears on Phoneme, AcaPhoneme and
        /// MouthPosition, which gives these events one shared field for lining them up with each
        /// other.
        /// </summary>
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void WordPosition(
                        [System.Runtime.InteropServices.In()] int lTextId, 
                        [System.Runtime.InteropServices.In()] int lWordPos, 
                        [System.Runtime.InteropServices.In()] int lByteCount);
        
        /// <summary>
        /// Carries two engine codes and two IPA codes as 16-bit shorts, then a 32-bit duration and
        /// byte count. AcaPhoneme splits its shorts as four engine codes and one IPA code, so the
        /// two events cannot share a delegate type.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Phoneme(
                        [System.Runtime.InteropServices.In()] int lTextId, 
                        [System.Runtime.InteropServices.In()] short sEnginePhoneme1, 
                        [System.Runtime.InteropServices.In()] short sEnginePhoneme2, 
                        [System.Runtime.InteropServices.In()] short sIPAPhoneme1, 
                        [System.Runtime.InteropServices.In()] short sIPAPhoneme2, 
                        [System.Runtime.InteropServices.In()] int lDuration, 
                        [System.Runtime.InteropServices.In()] int lByteCount);
        
        /// <summary>
        /// lDataSize has the same int type as the lDataSize argument of GetAudioData.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AudioData(
                        [System.Runtime.InteropServices.In()] int lTextId, 
                        [System.Runtime.InteropServices.In()] int lDataCount, 
                        [System.Runtime.InteropServices.In()] int lDataSize);
        
        /// <summary>
        /// The only event that carries an error code. It has no text id, so its arguments alone
        /// cannot tie it to a particular Speak call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LastError([System.Runtime.InteropServices.In()] int lErrorCode);
        
        /// <summary>
        /// Eight arguments: the text id, four engine codes and one IPA code as shorts, then the
        /// duration and byte count as ints. Dispatch number 9 must stay distinct from Phoneme's 6,
        /// or the sink would treat one call as the other.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AcaPhoneme(
                        [System.Runtime.InteropServices.In()] int lTextId, 
                        [System.Runtime.InteropServices.In()] short sEnginePhoneme1, 
                        [System.Runtime.InteropServices.In()] short sEnginePhoneme2, 
                        [System.Runtime.InteropServices.In()] short sEnginePhoneme3, 
                        [System.Runtime.InteropServices.In()] short sEnginePhoneme4, 
                        [System.Runtime.InteropServices.In()] short sIPAPhoneme1, 
                        [System.Runtime.InteropServices.In()] int lDuration, 
                        [System.Runtime.InteropServices.In()] int lByteCount);
        
        /// <summary>
        /// Twelve arguments: the text id, one IPA code, eight mouth values as shorts, then the
        /// duration and byte count. A short spans -32768 to 32767, so an unsigned 16-bit value of
        /// 0x8000 from the control reads as -32768, and a (ushort) cast recovers 32768.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MouthPosition(
                        [System.Runtime.InteropServices.In()] int lTextId, 
                        [System.Runtime.InteropServices.In()] short sIPAPhoneme1, 
                        [System.Runtime.InteropServices.In()] short sMouthPos1, 
                        [System.Runtime.InteropServices.In()] short sMouthPos2, 
                        [System.Runtime.InteropServices.In()] short sMouthPos3, 
                        [System.Runtime.InteropServices.In()] short sMouthPos4, 
                        [System.Runtime.InteropServices.In()] short sMouthPos5, 
                        [System.Runtime.InteropServices.In()] short sMouthPos6, 
                        [System.Runtime.InteropServices.In()] short sMouthPos7, 
                        [System.Runtime.InteropServices.In()] short sMouthPos8, 
                        [System.Runtime.InteropServices.In()] int lDuration, 
                        [System.Runtime.InteropServices.In()] int lByteCount);
    }
    
    /// <summary>
    /// ComVisible(false) keeps these delegate types out of any type library exported from the
    /// assembly. Each one repeats its event method's parameter list exactly, with In on every
    /// argument, so a handler receives the values in the same order and types that the control
    /// passed to the sink.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAASpeechCtrlEvents_AcaPhonemeEventHandler(
                    [System.Runtime.InteropServices.In()] int lTextId, 
                    [System.Runtime.InteropServices.In()] short sEnginePhoneme1, 
                    [System.Runtime.InteropServices.In()] short sEnginePhoneme2, 
                    [System.Runtime.InteropServices.In()] short sEnginePhoneme3, 
                    [System.Runtime.InteropServices.In()] short sEnginePhoneme4, 
                    [System.Runtime.InteropServices.In()] short sIPAPhoneme1, 
                    [System.Runtime.InteropServices.In()] int lDuration, 
                    [System.Runtime.InteropServices.In()] int lByteCount);
    
    /// <summary>
    /// AudioClose and AudioOpen carry no arguments, so their handlers cannot tell from the call
    /// itself which text the event belongs to.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAASpeechCtrlEvents_AudioCloseEventHandler();
    
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAASpeechCtrlEvents_AudioDataEventHandler(
                    [System.Runtime.InteropServices.In()] int lTextId, 
                    [System.Runtime.InteropServices.In()] int lDataCount, 
                    [System.Runtime.InteropServices.In()] int lDataSize);
    
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAASpeechCtrlEvents_AudioOpenEventHandler();
    
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAASpeechCtrlEvents_LastErrorEventHandler([System.Runtime.InteropServices.In()] int lErrorCode);
    
    /// <summary>
    /// The parameter order must follow MouthPosition exactly. Because the eight mouth shorts share
    /// one type, swapping two of them would still compile and would only show up as wrong values.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAASpeechCtrlEvents_MouthPositionEventHandler(
                    [System.Runtime.InteropServices.In()] int lTextId, 
                    [System.Runtime.InteropServices.In()] short sIPAPhoneme1, 
                    [System.Runtime.InteropServices.In()] short sMouthPos1, 
                    [System.Runtime.InteropServices.In()] short sMouthPos2, 
                    [System.Runtime.InteropServices.In()] short sMouthPos3, 
                    [System.Runtime.InteropServices.In()] short sMouthPos4, 
                    [System.Runtime.InteropServices.In()] short sMouthPos5, 
                    [System.Runtime.InteropServices.In()] short sMouthPos6, 
                    [System.Runtime.InteropServices.In()] short sMouthPos7, 
                    [System.Runtime.InteropServices.In()] short sMouthPos8, 
                    [System.Runtime.InteropServices.In()] int lDuration, 
                    [System.Runtime.InteropServices.In()] int lByteCount);
    
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAASpeechCtrlEvents_PhonemeEventHandler(
                    [System.Runtime.InteropServices.In()] int lTextId, 
                    [System.Runtime.InteropServices.In()] short sEnginePhoneme1, 
                    [System.Runtime.InteropServices.In()] short sEnginePhoneme2, 
                    [System.Runtime.InteropServices.In()] short sIPAPhoneme1, 
                    [System.Runtime.InteropServices.In()] short sIPAPhoneme2, 
                    [System.Runtime.InteropServices.In()] int lDuration, 
                    [System.Runtime.InteropServices.In()] int lByteCount);
    
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAASpeechCtrlEvents_TextEndEventHandler([System.Runtime.InteropServices.In()] int lTextId);
    
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAASpeechCtrlEvents_TextStartEventHandler([System.Runtime.InteropServices.In()] int lTextId);
    
    /// <summary>
    /// Ordered lTextId, lWordPos, lByteCount as in WordPosition. Swapping the two position ints
    /// would still compile, so a mismatch would go unnoticed until the values looked wrong.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IAASpeechCtrlEvents_WordPositionEventHandler(
                    [System.Runtime.InteropServices.In()] int lTextId, 
                    [System.Runtime.InteropServices.In()] int lWordPos, 
                    [System.Runtime.InteropServices.In()] int lByteCount);
}
