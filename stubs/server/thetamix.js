// Stand-in for the mixes server's include library thetamix.js: per-object behaviours run every frame.
// InstructionComponent sets a global named instructions.uniqueId to the frame's state
// {instructions, time, camera, collision, hit}, then calls callInstructions(instructions).
var thetamixBehaviours = {};

function behave(obj, fn) {
    var id = getInstructionComponent(obj).uniqueId;
    (thetamixBehaviours[id] = thetamixBehaviours[id] || []).push(fn);
}

function callInstructions(instructions) {
    var id = instructions.uniqueId;
    var list = thetamixBehaviours[id] || [];
    for (var i = 0; i < list.length; i++) {
        list[i](globalThis[id]);
    }
}
