INCLUDE globals.ink
Hi, I'm Larry. #Speaker: Larry
Have you met the overseer? Grumpy fellow. #UnlockKnowledge: LarryTalksAboutOverseer
-> END
